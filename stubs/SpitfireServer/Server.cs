// Stand-in for the game's backend server (users, settings, products, wallets, events), run on
// 127.0.0.1 so the game's backend SDK has something to talk to. The players (by id and by
// device), the wallets and the verified transactions live in memory; with a state file they are
// read from it at start and written to it after each request that changes them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SpitfireServer
{
    /// <summary>
    /// Answers the SDK's POST requests under /api/: the body and the answer are JSON; a refused
    /// request gets an error status with {"error": text}. The player is named by the X-User-Id
    /// header. Requests are handled one at a time.
    /// </summary>
    public class Server
    {
        private class User
        {
            public long UserId;
            public string Username;
            public string Password;
            public string DeviceToken;
            public string FirebaseToken;
        }

        /// <summary>
        /// What the state file holds: the devices name their player by id.
        /// </summary>
        private class State
        {
            public List<User> Users = new List<User>();
            public Dictionary<string, long> Devices = new Dictionary<string, long>();
            public Dictionary<long, Dictionary<int, long>> Wallets = new Dictionary<long, Dictionary<int, long>>();
            public HashSet<string> Transactions = new HashSet<string>();
        }

        private class Refusal : Exception
        {
            public readonly int Status;

            public Refusal(int status, string message) : base(message)
            {
                Status = status;
            }
        }

        /// <summary>
        /// Each line the server prints: the events it receives.
        /// </summary>
        public event Action<string> Printed;

        /// <summary>
        /// The port it listens on, once started.
        /// </summary>
        public int Port { get; private set; }

        private readonly JObject _products;
        private readonly JObject _settings;
        private readonly JObject _exchangeRates;
        private readonly Dictionary<string, User> _usersByDevice = new Dictionary<string, User>();
        private readonly Dictionary<long, User> _users = new Dictionary<long, User>();
        private readonly Dictionary<long, Dictionary<int, long>> _wallets = new Dictionary<long, Dictionary<int, long>>();
        private readonly HashSet<string> _transactions = new HashSet<string>();
        private readonly string _stateFile;
        private HttpListener _listener;

        /// <summary>
        /// Reads the catalogue, the settings and the exchange rates from the Data folder beside the
        /// program, and the state from stateFile when it is given and exists.
        /// </summary>
        public Server(string stateFile = null)
        {
            string data = Path.Combine(AppContext.BaseDirectory, "Data");
            _products = JObject.Parse(File.ReadAllText(Path.Combine(data, "products.json")));
            _settings = JObject.Parse(File.ReadAllText(Path.Combine(data, "settings.json")));
            _exchangeRates = JObject.Parse(File.ReadAllText(Path.Combine(data, "exchange_rates.json")));
            _stateFile = stateFile;
            if (_stateFile != null && File.Exists(_stateFile))
            {
                State state = JsonConvert.DeserializeObject<State>(File.ReadAllText(_stateFile));
                foreach (User user in state.Users)
                {
                    _users[user.UserId] = user;
                }
                foreach (KeyValuePair<string, long> device in state.Devices)
                {
                    _usersByDevice[device.Key] = _users[device.Value];
                }
                foreach (KeyValuePair<long, Dictionary<int, long>> wallets in state.Wallets)
                {
                    _wallets[wallets.Key] = wallets.Value;
                }
                _transactions.UnionWith(state.Transactions);
            }
        }

        /// <summary>
        /// Listens on http://127.0.0.1:port/api/; port 0 takes a free port (see Port).
        /// </summary>
        public void Start(int port)
        {
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            _listener = new HttpListener();
            _listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            _listener.Start();
            Thread thread = new Thread(Listen);
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Stopped.
                    return;
                }
                Handle(context);
            }
        }

        private void Handle(HttpListenerContext context)
        {
            int status = 200;
            JToken answer;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (!path.StartsWith("/api/"))
                {
                    throw new Refusal(404, "unknown request");
                }
                string text = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                JObject body = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
                long userId;
                long.TryParse(context.Request.Headers["X-User-Id"], out userId);
                answer = Answer(path.Substring("/api/".Length), body, userId);
            }
            catch (Refusal refusal)
            {
                status = refusal.Status;
                answer = new JObject(new JProperty("error", refusal.Message));
            }
            catch (Exception exception)
            {
                status = 400;
                answer = new JObject(new JProperty("error", "bad request: " + exception.Message));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer.ToString(Formatting.None));
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Writes the state file, when there is one.
        /// </summary>
        private void SaveState()
        {
            if (_stateFile == null)
            {
                return;
            }
            State state = new State();
            state.Users.AddRange(_users.Values);
            foreach (KeyValuePair<string, User> device in _usersByDevice)
            {
                state.Devices[device.Key] = device.Value.UserId;
            }
            state.Wallets = _wallets;
            state.Transactions = _transactions;
            File.WriteAllText(_stateFile, JsonConvert.SerializeObject(state, Formatting.Indented));
        }

        private JToken Answer(string request, JObject body, long userId)
        {
            switch (request)
            {
                case "user/deviceLogin":
                    return DeviceLogin(body);
                case "user/autoRegister":
                    return AutoRegister(body);
                case "user/login":
                    return Login(body);
                case "user/registerPushId":
                    return RegisterPushId(body);
                case "common/settings":
                    return _settings;
                case "commerce/products":
                    return _products;
                case "commerce/balance":
                    return Balance(body, userId);
                case "commerce/purchase":
                    return Purchase(body, userId);
                case "commerce/verifyPurchase":
                    return VerifyPurchase(body, userId);
                case "commerce/exchangeRate":
                    return ExchangeRate(body);
                case "commerce/syncWallets":
                    return SyncWallets(body, userId);
                case "event/log":
                    return LogEvent(body, userId);
                case "event/custom":
                    return LogCustomEvent(body, userId);
                default:
                    throw new Refusal(404, "unknown request");
            }
        }

        #region Users

        private JObject DeviceLogin(JObject body)
        {
            User user;
            if (!_usersByDevice.TryGetValue((string) body["deviceId"] ?? "", out user))
            {
                throw new Refusal(404, "unknown device");
            }
            return UserJson(user);
        }

        private JObject AutoRegister(JObject body)
        {
            User user = new User();
            user.UserId = _users.Count + 1;
            user.Username = "player" + user.UserId;
            user.Password = Guid.NewGuid().ToString("N");
            _users[user.UserId] = user;
            _usersByDevice[(string) body["deviceId"] ?? ""] = user;
            SaveState();
            return UserJson(user);
        }

        private JObject Login(JObject body)
        {
            string username = (string) body["username"];
            User user = _users.Values.FirstOrDefault(known => known.Username == username);
            if (user == null)
            {
                throw new Refusal(401, "unknown username");
            }
            if (user.Password != (string) body["password"])
            {
                throw new Refusal(401, "wrong password");
            }
            return UserJson(user);
        }

        private JObject RegisterPushId(JObject body)
        {
            User user = GetUser((long?) body["userId"] ?? 0);
            user.DeviceToken = (string) body["deviceToken"];
            user.FirebaseToken = (string) body["firebaseToken"];
            SaveState();
            return new JObject();
        }

        private User GetUser(long userId)
        {
            User user;
            if (!_users.TryGetValue(userId, out user))
            {
                throw new Refusal(401, "unknown user");
            }
            return user;
        }

        private static JObject UserJson(User user)
        {
            return new JObject(
                new JProperty("userId", user.UserId),
                new JProperty("username", user.Username),
                new JProperty("password", user.Password),
                new JProperty("payer", false),
                new JProperty("deviceToken", user.DeviceToken),
                new JProperty("firebaseToken", user.FirebaseToken));
        }

        #endregion

        #region Wallets

        private Dictionary<int, long> GetWallets(long userId)
        {
            GetUser(userId);
            Dictionary<int, long> wallets;
            if (!_wallets.TryGetValue(userId, out wallets))
            {
                wallets = new Dictionary<int, long>();
                _wallets[userId] = wallets;
            }
            return wallets;
        }

        /// <summary>
        /// A purchase needs the wallet to exist: the client starts it with a balance request.
        /// </summary>
        private static void RequireWallet(Dictionary<int, long> wallets, int currency)
        {
            if (!wallets.ContainsKey(currency))
            {
                throw new Refusal(400, "no wallet for currency " + currency);
            }
        }

        private static JObject WalletJson(long amount)
        {
            return new JObject(new JProperty("amount", amount));
        }

        private JObject GetProduct(JObject body)
        {
            string name = (string) body["product"];
            JObject product = _products["products"].Children<JObject>().FirstOrDefault(known => (string) known["name"] == name);
            if (product == null)
            {
                throw new Refusal(404, "unknown product");
            }
            return product;
        }

        /// <summary>
        /// A wallet that doesn't exist yet starts at the amount the client sends.
        /// </summary>
        private JObject Balance(JObject body, long userId)
        {
            Dictionary<int, long> wallets = GetWallets(userId);
            int currency = (int) body["currency"];
            if (!wallets.ContainsKey(currency))
            {
                wallets[currency] = (long) body["amount"];
                SaveState();
            }
            return WalletJson(wallets[currency]);
        }

        /// <summary>
        /// Takes the product's price in the given currency (none if it has no price in it), refused
        /// when the wallet is short, then adds its walletAmount.
        /// </summary>
        private JObject Purchase(JObject body, long userId)
        {
            Dictionary<int, long> wallets = GetWallets(userId);
            JObject product = GetProduct(body);
            int currency = int.Parse((string) body["currency"]);
            RequireWallet(wallets, currency);
            JToken price = product["prices"].FirstOrDefault(known => (int) known["currency"] == currency);
            long cost = price != null ? (long) price["amount"] : 0;
            if (wallets[currency] < cost)
            {
                throw new Refusal(400, "insufficient funds");
            }
            wallets[currency] -= cost;
            AddWalletAmount(wallets, product);
            SaveState();
            return WalletJson(wallets[currency]);
        }

        private static void AddWalletAmount(Dictionary<int, long> wallets, JObject product)
        {
            JToken walletAmount = product["walletAmount"];
            if (walletAmount != null)
            {
                int currency = (int) walletAmount["currency"];
                RequireWallet(wallets, currency);
                wallets[currency] += (long) walletAmount["amount"];
            }
        }

        /// <summary>
        /// A store purchase with a receipt; each transaction id is credited once.
        /// </summary>
        private JObject VerifyPurchase(JObject body, long userId)
        {
            Dictionary<int, long> wallets = GetWallets(userId);
            JObject product = GetProduct(body);
            string transactionId = (string) body["transactionId"];
            if (string.IsNullOrEmpty((string) body["receipt"]) || string.IsNullOrEmpty(transactionId))
            {
                throw new Refusal(400, "invalid receipt");
            }
            if (_transactions.Add(transactionId))
            {
                AddWalletAmount(wallets, product);
                SaveState();
            }
            int currency = (int) product["walletAmount"]["currency"];
            return WalletJson(wallets[currency]);
        }

        private JObject ExchangeRate(JObject body)
        {
            string currency = (string) body["currency"] ?? "";
            JToken rate = _exchangeRates[currency];
            if (rate == null)
            {
                throw new Refusal(404, "unknown currency");
            }
            return new JObject(new JProperty("currency", currency), new JProperty("rate", rate));
        }

        /// <summary>
        /// Copies the source player's wallets over this player's and answers the lowest currency's.
        /// </summary>
        private JObject SyncWallets(JObject body, long userId)
        {
            Dictionary<int, long> wallets = GetWallets(userId);
            Dictionary<int, long> source = GetWallets((long) body["sourceUserId"]);
            foreach (KeyValuePair<int, long> wallet in source)
            {
                wallets[wallet.Key] = wallet.Value;
            }
            SaveState();
            return WalletJson(wallets.Count > 0 ? wallets[wallets.Keys.Min()] : 0);
        }

        #endregion

        #region Events

        private JObject LogEvent(JObject body, long userId)
        {
            Print(string.Format("event {0} (player {1}): screen={2} element={3} value={4}",
                body["type"], userId, body["screen"], body["element"], body["value"]));
            return new JObject();
        }

        private JObject LogCustomEvent(JObject body, long userId)
        {
            JObject vars = body["vars"] as JObject ?? new JObject();
            Print(string.Format("custom event {0} (player {1}): {2}", body["name"], userId,
                string.Join(", ", vars.Properties().Select(property => property.Name + "=" + property.Value))));
            return new JObject();
        }

        private void Print(string line)
        {
            if (Printed != null)
            {
                Printed(line);
            }
        }

        #endregion
    }
}
