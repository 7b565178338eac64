namespace TorroVel
{

    /// <summary>
    /// Helpers for reading server call results.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// True when the error carries the given server error text.
        /// </summary>
        public static bool IsServerError(Error error, string serverError)
        {
            return error != null && error.Message != null && error.Message.Contains(serverError);
        }
    }

}
