namespace TorroVel
{

    /// <summary>
    /// The kinds of standard events; sent to the server by name.
    /// </summary>
    public enum DavinciEventType
    {
        Launch, ScreenView, Click
    }

}
