/*
 * Failure reasons: lost or missing connection, serialization either way, bad HTTP status.
 */
namespace TorroVel
{
    public enum ConnectorErrorReason
    {
        ConnectionLost, ConnectionNotFound, SerializationError, DeserializationError, InvalidHTTPStatusCode
    }



}
