namespace Facebook.Unity
{
    /// <summary>
    /// Http method.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// Values are positional, so GET is 0 and is the default.
        /// </summary>
        GET,
        POST,
        DELETE
    }
}
