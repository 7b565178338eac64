namespace Facebook.Unity
{
    /// <summary>
    /// Result for a login request
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The access token.</value>
        AccessToken AccessToken
        {
            // Error and Cancelled are inherited from IResult, so check them before reading the
            // token.
            get;
        }
    }
}
