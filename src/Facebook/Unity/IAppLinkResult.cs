using System.Collections.Generic;

namespace Facebook.Unity
{
    /// <summary>
    /// Result for a App Link request
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the url.
        /// </summary>
        /// <value>The url.</value>
        string Url
        {
            get;
        }

        /// <summary>
        /// Gets the target URL.
        /// </summary>
        /// <value>The target URL.</value>
        string TargetUrl
        {
            get;
        }

        /// <summary>
        /// Gets the referer app link's Url.
        /// </summary>
        /// <value>The ref.</value>
        string Ref
        {
            get;
        }

        /// <summary>
        /// Gets the extra parameters set in the App Link.
        /// </summary>
        /// <value>The extra parameters.</value>
        IDictionary<string, object> Extras
        {
            // Values are typed as object, so each extra needs a cast before use.
            get;
        }
    }
}
