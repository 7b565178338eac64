namespace TorroVel
{

    /// <summary>
    /// The player as the server knows it. userId 0 means no player yet; username and password are
    /// what login sends.
    /// </summary>
    public class SessionUser
    {
        public long userId;
        public string username;
        public string password;
        public bool payer;
        public string deviceToken;
        public string firebaseToken;
    }

    /// <summary>
    /// How the player logged in.
    /// </summary>
    public enum LoginType
    {
        Davinci
    }

}
