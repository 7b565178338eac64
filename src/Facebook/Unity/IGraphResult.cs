using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{

    /// <summary>
    /// This interface represents the result of a graph request. 
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the result list. Only for results that are lists.
        /// </summary>
        /// <value>The resultList</value>
        IList<object> ResultList
        {
            // List results and image results share this interface, and each fills only its own
            // property.
            get;
        }

        /// <summary>
        /// Gets the texture. Only for image type results.
        /// </summary>
        Texture2D Texture
        {
            get;
        }
    }
}
