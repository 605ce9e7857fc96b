// Stand-in for the game's backend (not rebuilt): answers the requests that the client's messages
// (Hero.Network.Server, HeroMessage and its subclasses) send, from a small in-memory player state and
// the plain configuration and localization files under Data/.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    public class HeroGameServer : IDisposable
    {
        private const string POST_CONTENT_TYPE = "application/x-www-form-urlencoded";

        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly string _configJson;
        private readonly string _localizationJson;
        private readonly string _userTemplate;
        private int _sequence;

        // deviceId -> registered device; deviceId -> session secret; userId -> user state
        private readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        private readonly Dictionary<string, JsonObject> _users = new Dictionary<string, JsonObject>();

        private class Device
        {
            public string DeviceId;
            public string UserId;
            public string Secret;
        }

        public int Port { get; private set; }

        public string BaseUrl { get { return "http://127.0.0.1:" + Port; } }

        public HeroGameServer(int port, string dataFolder = null)
        {
            Port = port;
            if (dataFolder == null)
            {
                dataFolder = Path.Combine(AppContext.BaseDirectory, "GameServerData");
            }
            _configJson = File.ReadAllText(Path.Combine(dataFolder, "config.json"));
            _localizationJson = File.ReadAllText(Path.Combine(dataFolder, "localization.json"));
            _userTemplate = File.ReadAllText(Path.Combine(dataFolder, "user.json"));
            _listener.Prefixes.Add(BaseUrl + "/");
        }

        public void Start()
        {
            _listener.Start();
            var thread = new Thread(Listen) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (HttpListenerException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            int status = 200;
            string body;
            try
            {
                byte[] requestBody;
                using (var memory = new MemoryStream())
                {
                    context.Request.InputStream.CopyTo(memory);
                    requestBody = memory.ToArray();
                }
                lock (_lock)
                {
                    body = Route(context.Request, requestBody);
                }
            }
            catch (BackendError e)
            {
                status = e.Status;
                body = new JsonObject { ["message"] = e.Message, ["classification"] = "error", ["type"] = e.Type }.ToJsonString();
            }
            catch (Exception e)
            {
                status = 500;
                body = new JsonObject { ["message"] = e.Message, ["classification"] = "error", ["type"] = e.GetType().Name }.ToJsonString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.AddHeader("X-HERO-SEQ", Interlocked.Increment(ref _sequence).ToString());
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private string Route(HttpListenerRequest request, byte[] body)
        {
            string path = request.Url.AbsolutePath.TrimEnd('/');
            string[] parts = path.Trim('/').Split('/');
            Console.WriteLine("{0} {1}", request.HttpMethod, path);

            if (path == "/files/config.json")
            {
                return _configJson;
            }
            if (path == "/files/localization.json")
            {
                return _localizationJson;
            }
            if (path == "/api/user/register" && request.HttpMethod == "POST")
            {
                return Register(Payload(body));
            }
            if (path == "/user/check_authentication")
            {
                return CheckAuthentication(request, body, path);
            }
            if (parts.Length == 3 && parts[0] == "api" && parts[1] == "log")
            {
                Console.WriteLine("client log {0}: {1}", parts[2], request.QueryString["message"]);
                return "{}";
            }
            if (parts.Length == 4 && parts[0] == "api" && parts[1] == "user" && request.HttpMethod == "POST")
            {
                string userId = CheckSession(request, body, path);
                if (userId != parts[2])
                {
                    throw new BackendError("UserIdNotAuthorized", "user " + parts[2] + " is not this session's user");
                }
                return Command(userId, parts[3], Payload(body));
            }
            throw new BackendError(404, "NotFound", "no such request: " + request.HttpMethod + " " + path);
        }

        #region devices and sessions

        private string Register(JsonObject payload)
        {
            var device = new Device
            {
                DeviceId = Guid.NewGuid().ToString("N"),
                UserId = Text(payload, "userId"),
                Secret = Guid.NewGuid().ToString("N")
            };
            if (device.UserId == null || !_users.ContainsKey(device.UserId))
            {
                device.UserId = Guid.NewGuid().ToString("N");
                _users[device.UserId] = NewUser(device.UserId);
            }
            _devices[device.DeviceId] = device;
            return Credentials(device.DeviceId, device.UserId, device.Secret);
        }

        private string CheckAuthentication(HttpListenerRequest request, byte[] body, string path)
        {
            string header = request.Headers["Authorization"];
            if (string.IsNullOrEmpty(header))
            {
                throw new BackendError("NoDeviceCredentialsException", "no device credentials");
            }
            Device device;
            if (!_devices.TryGetValue(SignerId(header), out device) || !Signed(request, body, path, header, device.Secret))
            {
                throw new BackendError("InvalidDeviceCredentialsException", "unknown device or wrong signature");
            }
            string sessionSecret = Guid.NewGuid().ToString("N");
            _sessions[device.DeviceId] = sessionSecret;
            return Credentials(device.DeviceId, device.UserId, sessionSecret);
        }

        private string CheckSession(HttpListenerRequest request, byte[] body, string path)
        {
            string header = request.Headers["Session-Authorization"];
            if (string.IsNullOrEmpty(header))
            {
                throw new BackendError("NoSessionException", "no session credentials");
            }
            string deviceId = SignerId(header);
            string secret;
            if (!_sessions.TryGetValue(deviceId, out secret) || !Signed(request, body, path, header, secret))
            {
                throw new BackendError("InvalidSessionException", "unknown session or wrong signature");
            }
            return _devices[deviceId].UserId;
        }

        private static string Credentials(string deviceId, string userId, string secret)
        {
            return new JsonObject { ["deviceId"] = deviceId, ["userId"] = userId, ["secret"] = secret }.ToJsonString();
        }

        private static string SignerId(string header)
        {
            // "SBS <deviceId>:<signature>"
            string value = header.StartsWith("SBS ") ? header.Substring(4) : header;
            int colon = value.IndexOf(':');
            return colon < 0 ? value : value.Substring(0, colon);
        }

        // The signature the client's RequestSigning makes: HMAC-SHA1 over method, body MD5, content type,
        // the x-sbs headers and the path, keyed with the device's or the session's secret.
        private static bool Signed(HttpListenerRequest request, byte[] body, string path, string header, string secret)
        {
            var text = new StringBuilder();
            text.Append(request.HttpMethod).Append('\n');
            text.Append(body.Length > 0 ? Hex(MD5.HashData(body)) : string.Empty).Append('\n');
            text.Append(request.HttpMethod == "POST" ? POST_CONTENT_TYPE : string.Empty).Append('\n');
            text.Append("x-sbs-date:").Append(request.Headers["X-SBS-DATE"]).Append('\n');
            text.Append("x-sbs-id:").Append(request.Headers["x-sbs-id"]).Append('\n');
            text.Append("x-sbs-user-id:").Append(request.Headers["X-SBS-USER-ID"]).Append('\n');
            text.Append(path);
            string signature;
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(secret)))
            {
                signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(text.ToString())));
            }
            return header.EndsWith(":" + signature, StringComparison.Ordinal);
        }

        #endregion

        #region user state and commands

        private JsonObject NewUser(string userId)
        {
            var user = (JsonObject)JsonNode.Parse(_userTemplate);
            user["player"]["name"] = "Player " + userId.Substring(0, 6);
            return user;
        }

        private string Command(string userId, string command, JsonObject payload)
        {
            JsonObject user = _users[userId];
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch (command)
            {
                case "login":
                    user["lastLogin"] = now;
                    user["settings"]["matchedLocale"] = Text(payload, "language") ?? "en";
                    return Session(user, now);
                case "switch_locale":
                    user["settings"]["matchedLocale"] = Text(payload, "locale");
                    return "{}";
                case "start_expedition":
                    return StartExpedition(user, payload, now);
                case "collect_expedition_rewards":
                    return CollectExpeditionRewards(user);
                case "unlock_expedition_regiment_slot":
                    return UnlockExpeditionRegimentSlot(user, Text(payload, "regimentSlotId"));
                case "buy_shop_item":
                    // purchases answer unpaid
                    throw new BackendError("PaymentValidationException", "the purchase was not paid");
                default:
                    throw new BackendError(404, "UnknownCommand", "the stand-in does not answer '" + command + "'");
            }
        }

        private string Session(JsonObject user, int now)
        {
            var setup = new JsonObject
            {
                ["serverTime"] = now,
                ["config_file_url"] = BaseUrl + "/files/config.json",
                ["config_file_hash"] = Hex(MD5.HashData(Encoding.UTF8.GetBytes(_configJson))),
                ["localization_file_url"] = BaseUrl + "/files/localization.json",
                ["localization_file_hash"] = Hex(MD5.HashData(Encoding.UTF8.GetBytes(_localizationJson)))
            };
            return new JsonObject { ["user"] = user.DeepClone(), ["setup"] = setup }.ToJsonString();
        }

        private string StartExpedition(JsonObject user, JsonObject payload, int now)
        {
            var job = new JsonObject { ["expeditionId"] = Text(payload, "expeditionId"), ["availableAt"] = now + 3600 };
            user["queues"]["expedition"] = job;
            JsonNode data = user["expeditionData"];
            data["expeditionCount"] = (int)data["expeditionCount"] + 1;
            return new JsonObject
            {
                ["queues"] = new JsonObject { ["expedition"] = job.DeepClone() },
                ["expeditionData"] = data.DeepClone()
            }.ToJsonString();
        }

        private string CollectExpeditionRewards(JsonObject user)
        {
            if (user["queues"]["expedition"] == null)
            {
                throw new BackendError("NoExpeditionException", "no expedition to collect");
            }
            ((JsonObject)user["queues"]).Remove("expedition");
            return new JsonObject { ["queues"] = new JsonObject() }.ToJsonString();
        }

        private string UnlockExpeditionRegimentSlot(JsonObject user, string slotId)
        {
            var slots = (JsonArray)user["expeditionData"]["unlockedRegimentSlots"];
            slots.Add(slotId);
            return new JsonObject { ["expeditionData"] = user["expeditionData"].DeepClone() }.ToJsonString();
        }

        #endregion

        // The client posts its message as a form field "payload" holding JSON.
        private static JsonObject Payload(byte[] body)
        {
            foreach (string pair in Encoding.UTF8.GetString(body).Split('&'))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0 && pair.Substring(0, equals) == "payload")
                {
                    return JsonNode.Parse(WebUtility.UrlDecode(pair.Substring(equals + 1))) as JsonObject ?? new JsonObject();
                }
            }
            return new JsonObject();
        }

        private static string Text(JsonObject payload, string key)
        {
            JsonNode value;
            return payload.TryGetPropertyValue(key, out value) && value != null ? value.ToString() : null;
        }

        private static string Hex(byte[] bytes)
        {
            return BitConverter.ToString(bytes).Replace("-", string.Empty).ToLowerInvariant();
        }

        private class BackendError : Exception
        {
            public BackendError(string type, string message) : this(500, type, message)
            {
            }

            public BackendError(int status, string type, string message) : base(message)
            {
                Status = status;
                Type = type;
            }

            public int Status { get; private set; }

            public string Type { get; private set; }
        }
    }
}
