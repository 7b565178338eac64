/*
 * Sends a request with a URL, raw body bytes and headers, returning an HttpResponse.
 */
using System;
using System.Collections.Generic;

namespace TorroVel
{

    public interface HttpExecutor
    {
        HttpResponse Request(String url, byte[] body, Dictionary<string, string> headers);

    }

}
