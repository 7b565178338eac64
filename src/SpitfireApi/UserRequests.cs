using TorroVel;
using RSG;

namespace SpitfireApi
{
    /// <summary>
    /// The server calls for registering and logging in the player.
    /// </summary>
    public class UserRequests
    {
        private readonly QueueExecutor _queueExecutor;

        public UserRequests(QueueExecutor queueExecutor)
        {
            _queueExecutor = queueExecutor;
        }

        /// <summary>
        /// Fails for a device the server doesn't know, which means the player must register.
        /// </summary>
        public IPromise<SessionUser> DeviceLogin(string deviceId, string advertisingId)
        {
            return _queueExecutor.Send<SessionUser>("user/deviceLogin", new { deviceId = deviceId, advertisingId = advertisingId });
        }

        /// <summary>
        /// Fails with "unknown username" or "wrong password" when the server rejects the player.
        /// </summary>
        public IPromise<SessionUser> Login(SessionUser user, string advertisingId)
        {
            return _queueExecutor.Send<SessionUser>("user/login", new { username = user.username, password = user.password, advertisingId = advertisingId });
        }

        public IPromise<SessionUser> AutoRegister(string deviceId, bool acceptedTermsOfService)
        {
            return _queueExecutor.Send<SessionUser>("user/autoRegister", new { deviceId = deviceId, acceptedTermsOfService = acceptedTermsOfService });
        }

        public IPromise<Response> RegisterPushId(SessionUser user)
        {
            return _queueExecutor.Send<Response>("user/registerPushId", new { userId = user.userId, deviceToken = user.deviceToken, firebaseToken = user.firebaseToken });
        }
    }
}
