namespace SpitfireApi{
    /// <summary>
    /// The platform-specific device details behind Utils.
    /// </summary>
    public interface IUtils{
        string GetAdvertisingId();

        string GetDeviceId();

        string GetLocale();

        string GetPlatform();
    }
}
