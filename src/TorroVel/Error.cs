using System;

namespace TorroVel
{

    /// <summary>
    /// A failed server call. The message is the server's error text, or the transport's when the
    /// server could not be reached.
    /// </summary>
    public class Error : Exception
    {
        public Error(string message) : base(message)
        {
        }
    }

}
