namespace Facebook.Unity
{
    /// <summary>
    /// Internal API result interface
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Gets the callback identifier.
        /// </summary>
        /// <value>The callback identifier.</value>
        string CallbackId
        {
            // The interface is internal, so CallbackId is hidden from code outside this assembly.
            get;
        }
    }
}
