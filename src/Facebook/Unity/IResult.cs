using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Interface for all result types
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets the error.
        /// </summary>
        string Error
        {
            get;
        }

        /// <summary>
        /// Gets the result dictionary.
        /// </summary>
        /// <value>The result dictionary.</value>
        IDictionary<string, object> ResultDictionary
        {
            // Values are typed as object, so callers cast each one to the expected type.
            get;
        }

        /// <summary>
        /// Gets the raw result.
        /// </summary>
        /// <value>The raw result.</value>
        string RawResult
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this result is cancelled.
        /// </summary>
        bool Cancelled
        {
            // Cancellation is reported separately from Error, so check both.
            get;
        }
    }
}
