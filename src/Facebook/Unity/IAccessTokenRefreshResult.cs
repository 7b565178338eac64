namespace Facebook.Unity
{
    /// <summary>
    /// Result for an access token refresh request
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The access token.</value>
        AccessToken AccessToken
        {
            // Error and Cancelled are also available from IResult beside this token.
            get;
        }
    }
}
