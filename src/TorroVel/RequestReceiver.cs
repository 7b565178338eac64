/*
 * Callback types for a typed response with its error, a raw body with its error, and a
 * request-type listener.
 */
using System;

namespace TorroVel
{
    public delegate void RequestReceiver<T>(T response, Error error) where T : Response;

    internal delegate void InternalRequestReceiver(String responseBody, Error error);

    public delegate void ResponseListener(Type request, Response response);
}
