namespace Facebook.Unity
{
    /// <summary>
    /// Mode type for ShareDialog
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Use this value to let the SDK decide which dialog is best to display
        /// </summary>
        AUTOMATIC,
        /// <summary>
        /// Use this value to show the iOS, Android or Windows native dialog
        /// </summary>
        NATIVE,
        /// <summary>
        /// Use this value to only show the web dialog
        /// </summary>
        WEB,
        /// <summary>
        /// Use this value to show the web Feed dialog
        /// </summary>
        FEED
    }
}
