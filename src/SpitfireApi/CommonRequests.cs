/*
 * Builds the settings request from the user's id and an ad config id, and hands it to the shared
 * queue, which returns a promise of Settings.
 */
using TorroVel;
using RSG;

namespace SpitfireApi
{
    /// <summary>
    /// The server call for the remote client settings.
    /// </summary>
    public class CommonRequests
    {
        private readonly QueueExecutor _queueExecutor;

        public CommonRequests(QueueExecutor queueExecutor)
        {
            _queueExecutor = queueExecutor;
        }

        /// <summary>
        /// user must not be null, since its userId is read at once.
        /// </summary>
        public IPromise<Settings> Settings(SessionUser user, string adConfigId)
        {
            return _queueExecutor.Send<Settings>("common/settings", new { userId = user.userId, adConfig = adConfigId });
        }
    }
}
