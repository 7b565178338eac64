namespace Facebook.Unity
{
    /// <summary>
    /// Result for a group create request
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the group id.
        /// </summary>
        /// <value>The group id.</value>
        string GroupId
        {
            // Error and Cancelled are inherited from IResult, so check them before reading
            // GroupId.
            get;
        }
    }
}
