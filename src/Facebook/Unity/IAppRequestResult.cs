using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result for an AppRequest
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request ID.
        /// </summary>
        /// <value>The request ID.</value>
        string RequestID
        {
            get;
        }

        /// <summary>
        /// Gets the destination of the App Request.
        /// </summary>
        /// <value>The destination.</value>
        IEnumerable<string> To
        {
            // Typed only as IEnumerable, so it offers no Count or indexer.
            get;
        }
    }
}
