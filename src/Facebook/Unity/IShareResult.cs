namespace Facebook.Unity
{
    /// <summary>
    /// Result for a Share Dialog.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the Post ID.
        /// </summary>
        /// <value>The post id.</value>
        string PostId
        {
            // Read this alongside the Error and Cancelled inherited from IResult.
            get;
        }
    }
}
