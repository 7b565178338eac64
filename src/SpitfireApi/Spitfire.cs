/*
 * Builds the SDK's parts from SpitfireConfig in a fixed order: utilities and file persistence, one
 * QueueExecutor, the four request sets that all share it, then a methods object around each. The
 * executor's UserId is set from the device-kept player before login starts, and set again from the
 * logged-in player in OnLogin, which then initializes commerce and common settings. Update pumps
 * that same executor each frame.
 */
using TorroVel;

namespace SpitfireApi
{
    /// <summary>
    /// The SDK's entry point. On Awake it builds every part from SpitfireConfig and starts the
    /// login; every frame it lets the queue settle the answers of finished requests.
    /// </summary>
    public class Spitfire : Singleton.Singleton<Spitfire>
    {
        public Utils Utils { get; private set; }
        public IPersistence Persistence { get; private set; }
        public QueueExecutor QueueExecutor { get; private set; }
        public UserMethods User { get; private set; }
        public CommerceMethods Commerce { get; private set; }
        public CommonMethods Common { get; private set; }
        public EventMethods DavinciEvents { get; private set; }

        private SpitfireConfig _config;

        public SessionUser Player
        {
            get { return User.Player; }
        }

        private void Awake()
        {
            _config = SpitfireConfig.Instance;
            Utils = new Utils(_config);
            Persistence = new FilePersistence();
            // The executor is made first: every request set below takes it, and Update and both
            // UserId assignments use it.
            QueueExecutor = new QueueExecutor(new NetHttpExecutor(), _config.GetServerUrl(), Utils.GetUserAgent());
            CommerceRequests commerceRequests = new CommerceRequests(QueueExecutor);
            CommonRequests commonRequests = new CommonRequests(QueueExecutor);
            UserRequests userRequests = new UserRequests(QueueExecutor);
            EventRequests eventRequests = new EventRequests(QueueExecutor);
            User = new UserMethods(this, userRequests, _config.GetFacebookGamePageUrl());
            Commerce = new CommerceMethods(this, commerceRequests, _config.GetCurrencies());
            Common = new CommonMethods(this, commonRequests, _config.GetAdConfig());
            DavinciEvents = new EventMethods(this, eventRequests);
            // Until a login, requests carry the id of the player kept on the device.
            QueueExecutor.UserId = Player.userId.ToString();
            // Subscribed before LoginOrRegister, so a login or registration request raised during
            // that call still reaches these handlers.
            User.OnLogin += OnLogin;
            User.OnRegistrationRequired += OnRegistrationRequired;
            User.LoginOrRegister();
        }

        private void Update()
        {
            QueueExecutor.Update();
        }

        private void OnLogin(SessionUser user, LoginType loginType)
        {
            Utils.Log("Spitfire", "Logged in as player " + Player.userId);
            // The id is read from User.Player rather than from the user argument, and later
            // requests carry it.
            QueueExecutor.UserId = Player.userId.ToString();
            Commerce.InitializeOnLogin(user, loginType);
            Common.InitializeOnLogin(user, loginType);
        }

        private void OnRegistrationRequired()
        {
            // With any other registration type, nothing is done here.
            if (_config.GetRegistrationType() == SpitfireConfig.LoginRegistrationType.Auto)
            {
                User.AutoRegister();
            }
        }
    }
}
