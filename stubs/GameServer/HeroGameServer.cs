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
        private readonly JsonNode _missions;
        private readonly JsonNode _rewardTables;
        private readonly JsonNode _pvseArmies;
        private readonly string _assetsJson;
        private int _sequence;
        private JsonNode _config;
        private readonly string _userVariant;

        // deviceId -> registered device; deviceId -> session secret; userId -> user state
        private readonly Dictionary<string, Device> _devices = new Dictionary<string, Device>();
        private readonly Dictionary<string, string> _sessions = new Dictionary<string, string>();
        /// <summary>
        /// Every device, session and user is kept only in these dictionaries. Nothing is written
        /// back under Data/, so after a restart no player is left, and each client's stored device
        /// credentials fail until it registers again.
        /// </summary>
        private readonly Dictionary<string, JsonObject> _users = new Dictionary<string, JsonObject>();
        // the localization of each locale (Data/localization.<locale>.json; localization.json is English) and the
        // locale each user switched to
        private readonly Dictionary<string, string> _localizations = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _switchedLocales = new Dictionary<string, string>();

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
            _localizations["en"] = _localizationJson;
            foreach (string file in Directory.GetFiles(dataFolder, "localization.*.json"))
                _localizations[Path.GetFileName(file).Split('.')[1]] = File.ReadAllText(file);
            _userTemplate = File.ReadAllText(Path.Combine(dataFolder, "user.json"));
            _missions = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "missions.json")));
            _rewardTables = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "rewardTables.json")));
            _pvseArmies = JsonNode.Parse(File.ReadAllText(Path.Combine(dataFolder, "pvseArmies.json")));
            _assetsJson = File.ReadAllText(Path.Combine(dataFolder, "assets.json"));
            // Only the loopback address on the given port is served, so clients on other machines
            // cannot reach this server.
            _listener.Prefixes.Add(BaseUrl + "/");
            // a variant of the new player (HERO_GAME_SERVER_PLAYER=<name>): Data/user.<name>.json's entries replace the template's
            string variant = Environment.GetEnvironmentVariable("HERO_GAME_SERVER_PLAYER");
            if (!string.IsNullOrEmpty(variant))
            {
                _userVariant = File.ReadAllText(Path.Combine(dataFolder, "user." + variant + ".json"));
            }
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
                // Each request is answered on the thread pool, but Answer routes every one under
                // _lock. Requests are therefore handled one at a time, and the shared user state
                // needs no other locking.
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
                var error = new JsonObject { ["message"] = e.Message, ["classification"] = "error", ["type"] = e.Type };
                if (e.SubType != null)
                {
                    error["subType"] = e.SubType;
                }
                body = error.ToJsonString();
            }
            catch (Exception e)
            {
                status = 500;
                body = new JsonObject { ["message"] = e.Message, ["classification"] = "error", ["type"] = e.GetType().Name }.ToJsonString();
            }
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            // The sequence counts every answer this server gives, starting at 1. It runs across
            // all clients, and error answers are counted too.
            context.Response.AddHeader("X-HERO-SEQ", Interlocked.Increment(ref _sequence).ToString());
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        /// <summary>
        /// Files, asset files, logs and tracking need no credentials. Only the
        /// /api/user/&lt;userId&gt;/&lt;command&gt; POSTs are checked against a session, and
        /// /user/check_authentication against the device's secret.
        /// </summary>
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
            string localization;
            if (path.StartsWith("/files/localization.") && _localizations.TryGetValue(path.Split('.')[1], out localization))
            {
                return localization;
            }
            // the asset bundles' manifest and its files (blank placeholder art of the manifest's sizes)
            if (path == "/assets/assets.json")
            {
                return _assetsJson;
            }
            JsonNode asset = parts.Length == 2 && parts[0] == "assets" ? JsonNode.Parse(_assetsJson)["AssetBundleRef"]["files"][parts[1]] : null;
            if (asset != null)
            {
                // The body is just byteLength spaces, so each asset file has the manifest's size
                // but none of its content.
                return new string(' ', (int)asset["byteLength"]);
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
                // Client logs here, and tracked events below, are only printed to the console and
                // are not kept.
                Console.WriteLine("client log {0}: {1}", parts[2], request.QueryString["message"]);
                return "{}";
            }
            // the tracking's events, which the Player points here
            if (path == "/w" && request.HttpMethod == "POST")
            {
                Console.WriteLine("tracked {0}", JsonNode.Parse(body)["type"]);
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
            // Any other path or method is answered with status 404 and a JSON error whose type is
            // NotFound.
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
            // A device that names no userId, or one this process does not hold, gets a new user
            // built from user.json. A device that names a held user is bound to that same player.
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
            // Each device keeps a single session. Authenticating again replaces its secret, so
            // requests signed with the older session secret fail with InvalidSessionException.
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
            // the new player's name, unless a variant's player replaces it (unnamed: a player who has not chosen one yet)
            user["player"]["name"] = "Player " + userId.Substring(0, 6);
            if (_userVariant != null)
            {
                foreach (var entry in (JsonObject)JsonNode.Parse(_userVariant))
                {
                    user[entry.Key] = entry.Value.DeepClone();
                }
            }
            // the new player's merchant stock lasts an hour, as a reloaded one does
            user["merchant"]["regenerationTime"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 3600;
            // the brigand island's current level (the first, for a new player) previews its battles from the start
            user["transientState"]["pvseMetaData"] = PvseMetaData(Config()["pvseBattleMode"]["levels"][0]);
            return user;
        }

        private string Command(string userId, string command, JsonObject payload)
        {
            JsonObject user = _users[userId];
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            // Forgings whose time has passed are finished before any command runs, so the answer
            // to any command already shows their new level.
            FinishItemUpgrades(user, now);
            switch (command)
            {
                case "login":
                    user["lastLogin"] = now;
                    string language = Text(payload, "language"), switched;
                    // A locale set through switch_locale wins over the language a login sends.
                    // Otherwise a language without its own localization file falls back to "en".
                    user["settings"]["matchedLocale"] = _switchedLocales.TryGetValue(userId, out switched) ? switched : language != null && _localizations.ContainsKey(language) ? language : "en";
                    return Session(user, now);
                case "switch_locale":
                    user["settings"]["matchedLocale"] = _switchedLocales[userId] = Text(payload, "locale");
                    return "{}";
                case "start_expedition":
                    return StartExpedition(user, payload, now);
                case "collect_expedition_rewards":
                    return CollectExpeditionRewards(user, Text(payload, "uuid"), now);
                case "unlock_expedition_regiment_slot":
                    return UnlockExpeditionRegimentSlot(user, Text(payload, "regimentSlotId"));
                case "state":
                    return user.ToJsonString();
                case "finish_battle":
                    return FinishBattle(user, payload, now);
                case "replace_mission_target":
                    return ReplaceMissionTarget(user, Text(payload, "shireId"), (bool?)payload["force"] == true, now);
                case "mount_pvse_assault":
                    return MountPvseAssault(user, Text(payload, "levelId"), now);
                case "collect_leaderboard_rewards":
                    return CollectLeaderboardRewards(user, Text(payload, "uuid"));
                case "request_leaderboard":
                    return Leaderboard(Text(payload, "leaderboardId"), now);
                case "request_ranking":
                    return Ranking(userId, Text(payload, "category"));
                case "request_player_profiles":
                    return PlayerProfiles((JsonArray)payload["userIds"] ?? new JsonArray());
                case "unlock_province":
                    return UnlockProvince(user, Text(payload, "provinceId"), now);
                case "finish_province_unlock":
                    return FinishProvinceUnlock(user, Text(payload, "provinceId"), false, now);
                case "instant_finish_province":
                    return FinishProvinceUnlock(user, Text(payload, "provinceId"), true, now);
                case "promote_regiment":
                    return PromoteRegiment(user, Text(payload, "regimentId"));
                case "upgrade_regiment_in_set":
                    return UpgradeRegimentInSet(user, Text(payload, "regimentId"), Text(payload, "setId"), int.Parse(Text(payload, "setIndex")));
                case "finish_regiment_upgrade_set":
                    return FinishRegimentUpgradeSet(user, Text(payload, "regimentId"), Text(payload, "setId"));
                case "destroy_regiment_upgrade":
                    return DestroyRegimentUpgrade(user, Text(payload, "upgradeId"), int.Parse(Text(payload, "amount")));
                case "recover_regiments":
                    return RecoverRegiments(user, payload, now);
                case "upgrade_item":
                    return UpgradeItem(user, Text(payload, "itemId"), now);
                case "instant_finish_item_upgrade":
                    return InstantFinishItemUpgrade(user, Text(payload, "itemId"), now);
                case "sell_item":
                    return SellItem(user, Text(payload, "itemId"));
                case "update_player_name":
                    return UpdatePlayerName(userId, user, Text(payload, "name"));
                case "equip_item":
                    return EquipItem(user, Text(payload, "regimentId"), Text(payload, "itemId"));
                case "apply_consumable":
                    return ApplyConsumable(user, Text(payload, "regimentId"), Text(payload, "consumableId"));
                case "finish_tutorial":
                    return FinishTutorial(user, Text(payload, "tutorialId"), null, now);
                case "finish_tutorial_step":
                    return FinishTutorial(user, Text(payload, "tutorialId"), Text(payload, "stepId"), now);
                case "buy_merchant_item":
                    return BuyMerchantItem(user, Text(payload, "itemId"));
                case "reload_merchant":
                    return ReloadMerchant(user, Text(payload, "paying") == "True", now);
                case "collect_daily_login_rewards":
                    return CollectDailyLoginRewards(user, Text(payload, "uuid"));
                case "buy_shop_item":
                    return BuyShopItem(user, Text(payload, "uuid"), Text(payload, "shopItemId"), now);
                default:
                    // A command not listed here is answered with status 404 and UnknownCommand, so
                    // an unknown client message fails instead of being ignored.
                    throw new BackendError(404, "UnknownCommand", "the stand-in does not answer '" + command + "'");
            }
        }

        private string Session(JsonObject user, int now)
        {
            string locale = (string)user["settings"]["matchedLocale"];
            if (!_localizations.ContainsKey(locale))
            {
                locale = "en";
            }
            var setup = new JsonObject
            {
                ["serverTime"] = now,
                ["config_file_url"] = BaseUrl + "/files/config.json",
                ["config_file_hash"] = Hex(MD5.HashData(Encoding.UTF8.GetBytes(_configJson))),
                ["localization_file_url"] = BaseUrl + "/files/localization." + locale + ".json",
                ["localization_file_hash"] = Hex(MD5.HashData(Encoding.UTF8.GetBytes(_localizations[locale]))),
                ["asset_file_manifest"] = "assets.json",
                ["asset_file_hash"] = Hex(MD5.HashData(Encoding.UTF8.GetBytes(_assetsJson))),
                ["asset_sources"] = new JsonArray(BaseUrl + "/assets/")
            };
            return new JsonObject { ["user"] = user.DeepClone(), ["setup"] = setup }.ToJsonString();
        }

        private string StartExpedition(JsonObject user, JsonObject payload, int now)
        {
            // Every expedition lasts a fixed hour (3600 s), whatever the config says. Only one can
            // be queued, so starting another replaces the queued one.
            var job = new JsonObject { ["expeditionId"] = Text(payload, "expeditionId"), ["availableAt"] = now + 3600 };
            user["queues"]["expedition"] = job;
            JsonNode data = user["expeditionData"];
            data["expeditionCount"] = (int)data["expeditionCount"] + 1;
            // the regiments sent go on the expedition until its rewards are collected
            var regiments = new JsonObject();
            foreach (JsonNode id in (JsonArray)payload["regimentIds"] ?? new JsonArray())
            {
                Regiment(user, (string)id)["onExpedition"] = true;
                regiments[(string)id] = new JsonObject { ["onExpedition"] = true };
            }
            return new JsonObject
            {
                ["queues"] = user["queues"].DeepClone(),
                ["expeditionData"] = data.DeepClone(),
                ["regiments"] = regiments
            }.ToJsonString();
        }

        // The players the stand-in holds, by points: trophies ("global") are the player's PvP points; the stand-in
        // keeps no medals, army scores or skulls, so those categories rank everybody at 0.
        private string Ranking(string userId, string category)
        {
            var ranked = new List<JsonObject>();
            foreach (var entry in _users)
            {
                JsonNode player = entry.Value["player"];
                int points = category == "global" ? (int)player["pvpp"] : 0;
                ranked.Add(new JsonObject { ["userId"] = entry.Key, ["name"] = (string)player["name"], ["points"] = points, ["details"] = new JsonObject() });
            }
            ranked.Sort((a, b) => (int)b["points"] - (int)a["points"]);
            JsonObject you = null;
            var top = new JsonArray();
            for (int i = 0; i < ranked.Count; i++)
            {
                ranked[i]["rank"] = i + 1;
                if ((string)ranked[i]["userId"] == userId)
                {
                    you = (JsonObject)ranked[i].DeepClone();
                }
                top.Add(ranked[i]);
            }
            return new JsonObject
            {
                ["ranking"] = new JsonObject { ["you"] = you, ["top"] = top },
                ["playerDetails"] = _users[userId]["player"].DeepClone()
            }.ToJsonString();
        }

        // The profiles of the asked players that the stand-in holds: their regiments, PvP points and rank by them (after
        // the players with more); the stand-in keeps no alliances, medals or army scores.
        private string PlayerProfiles(JsonArray userIds)
        {
            var profiles = new JsonObject();
            foreach (JsonNode id in userIds)
            {
                JsonObject user;
                if (_users.TryGetValue((string)id, out user))
                {
                    int points = (int)user["player"]["pvpp"], rank = 1;
                    foreach (var other in _users)
                    {
                        if ((int)other.Value["player"]["pvpp"] > points)
                        {
                            rank++;
                        }
                    }
                    profiles[(string)id] = new JsonObject
                    {
                        ["regiments"] = user["regiments"].DeepClone(),
                        ["medals"] = new JsonObject(),
                        ["armyScore"] = 0,
                        ["pvpPoints"] = points,
                        ["rank"] = rank
                    };
                }
            }
            return new JsonObject { ["profiles"] = profiles }.ToJsonString();
        }

        // The current season's rankings of a leaderboard: the players with points in it, by points; and each bracket's
        // rewards, as its reward table (Data/rewardTables.json) previews them, under the bracket's name.
        private string Leaderboard(string leaderboardId, int now)
        {
            JsonNode leaderboard = Find(Config()["leaderboard"]["leaderboards"], leaderboardId);
            string season = null;
            foreach (JsonNode config in (JsonArray)Config()["leaderboard"]["seasons"][(string)leaderboard["seasonGroup"]])
            {
                if ((int)config["start"] <= now)
                {
                    season = (string)config["id"];
                }
            }
            var rankings = new List<JsonObject>();
            foreach (var entry in _users)
            {
                JsonNode state = entry.Value["leaderboard"]?[leaderboardId]?["seasons"]?[season];
                if (state != null)
                {
                    rankings.Add(new JsonObject { ["userId"] = entry.Key, ["points"] = (int)state["points"]["stock"], ["playerName"] = (string)entry.Value["player"]["name"] });
                }
            }
            rankings.Sort((a, b) => (int)b["points"] - (int)a["points"]);
            var bracketRewardPreview = new JsonObject();
            foreach (string brackets in new[] { "pointBasedBrackets", "rankBasedBrackets" })
            {
                foreach (JsonNode bracket in (JsonArray)leaderboard[brackets])
                {
                    bracketRewardPreview[(string)bracket["name"]] = _rewardTables[(string)bracket["rewardTableId"]]?.DeepClone();
                }
            }
            return new JsonObject { ["rankings"] = new JsonArray(rankings.ToArray()), ["bracketRewardPreview"] = bracketRewardPreview }.ToJsonString();
        }

        // A season's rewards are the pending action's, as the backend left it when the season ended (with the player's
        // season states before and after): collecting them claims the action and adds the resources it gives.
        private string CollectLeaderboardRewards(JsonObject user, string uuid)
        {
            JsonNode action = Find(user["pendingActions"], uuid, "uuid");
            if (action == null)
            {
                throw new BackendError("UnknownPendingActionException", "no pending action " + uuid);
            }
            JsonNode details = action["details"];
            foreach (JsonNode reward in (JsonArray)details["rewards"] ?? new JsonArray())
            {
                user["resources"][(string)reward["name"]]["stock"] = (int)user["resources"][(string)reward["name"]]["stock"] + (int)reward["amount"];
            }
            action["state"] = "Claimed";
            return new JsonObject
            {
                ["state"] = "claimed",
                ["rewards"] = details["rewards"] == null ? null : new JsonObject { ["rewards"] = details["rewards"].DeepClone() },
                ["currentSeasonState"] = details["currentSeasonState"]?.DeepClone(),
                ["previousSeasonState"] = details["previousSeasonState"]?.DeepClone(),
                ["stateDiff"] = new JsonObject { ["resources"] = user["resources"].DeepClone(), ["pendingActions"] = new JsonArray(action.DeepClone()) }
            }.ToJsonString();
        }

        // An assault on a brigand island level costs its entry fee and lasts its duration; its battles (the config's)
        // are previewed in the transient state, and the first one is the island's shire's mission (its army the battle's
        // enemy, its performance indicators the medals to win; its map's item data the one that the shires' missions name).
        private string MountPvseAssault(JsonObject user, string levelId, int now)
        {
            JsonNode level = Find(Config()["pvseBattleMode"]["levels"], levelId);
            if (level == null)
            {
                throw new BackendError("UnknownPvseLevelException", "no brigand island level " + levelId);
            }
            Spend(user, (string)level["entryFee"]["resource"], (int)level["entryFee"]["amount"]);
            JsonNode medals = user["world"]["pvseBattleMode"] == null ? null : user["world"]["pvseBattleMode"]["levels"];
            user["world"]["pvseBattleMode"] = new JsonObject
            {
                ["accessState"] = "ASSAULT",
                ["currentLevelId"] = levelId,
                ["currentLevelBattleCount"] = 0,
                ["stateChangeTimestamp"] = now + (int)level["assaultDuration"],
                ["levels"] = medals == null ? new JsonObject() : medals.DeepClone()
            };
            user["transientState"]["pvseMetaData"] = PvseMetaData(level);
            string shireId = null;
            foreach (JsonNode poi in (JsonArray)Config()["poi"])
            {
                if (((string)poi["type"]).ToLower() == "pvse")
                {
                    shireId = (string)poi["shire_id"];
                }
            }
            JsonNode first = level["battles"][0];
            var shire = new JsonObject
            {
                ["id"] = shireId,
                ["reachable"] = true,
                ["mission"] = new JsonObject { ["id"] = (string)first["id"], ["type"] = "PVSE", ["mapId"] = (string)first["mapId"], ["spawnPointSetId"] = (string)first["spawnPointSetId"], ["itemDataId"] = "ItemData", ["environmentItems"] = new JsonArray(), ["army"] = PvseArmy(first), ["performanceIndicator"] = first["performanceIndicator"]?.DeepClone() }
            };
            var shires = (JsonArray)user["world"]["shires"];
            shires.Remove(Find(shires, shireId));
            shires.Add(shire);
            return new JsonObject
            {
                ["resources"] = user["resources"].DeepClone(),
                ["world"] = new JsonObject { ["pvseBattleMode"] = user["world"]["pvseBattleMode"].DeepClone(), ["shires"] = new JsonArray(shire.DeepClone()) },
                ["transientState"] = new JsonObject { ["pvseMetaData"] = user["transientState"]["pvseMetaData"].DeepClone() }
            }.ToJsonString();
        }

        // A brigand island level's battle previews (the transient state's pvseMetaData): each of the config's battles with
        // its map's spawn point counts and its enemy regiments (its army).
        private JsonObject PvseMetaData(JsonNode level)
        {
            var battles = new JsonArray();
            foreach (JsonNode battle in (JsonArray)level["battles"])
            {
                JsonNode spawnPoints = Config()["maps"][(string)battle["mapId"]]["spawnPointSets"][(string)battle["spawnPointSetId"]];
                battles.Add(new JsonObject { ["id"] = (string)battle["id"], ["regiments"] = PvseArmy(battle), ["spawnPointSetData"] = spawnPoints.DeepClone() });
            }
            return new JsonObject { ["levels"] = new JsonObject { [(string)level["id"]] = new JsonObject { ["battles"] = battles } } };
        }

        // A brigand island battle's army (its armyId, the backend's armies: the stand-in's Data/pvseArmies.json).
        private JsonArray PvseArmy(JsonNode battle)
        {
            return (JsonArray)_pvseArmies[(string)battle["armyId"]]?.DeepClone() ?? new JsonArray();
        }

        // A finished expedition's rewards: the resources its reward previews (the player's expeditionData) name, each
        // rolled between its least and most, are added; they come back as the redeemable of the client's transaction id,
        // which the client reads. The regiments come back from the expedition, and a new one can start.
        // (The gold and xp that the screen previews by the config's cost curves over the regiments' scores are 0 for the
        // stand-in's regiments, which have no score.)
        private string CollectExpeditionRewards(JsonObject user, string uuid, int now)
        {
            JsonNode job = user["queues"]["expedition"];
            if (job == null)
            {
                throw new BackendError("NoExpeditionException", "no expedition to collect");
            }
            var rewards = new JsonArray();
            foreach (JsonNode preview in (JsonArray)user["expeditionData"]["rewardPreviews"][(string)job["expeditionId"]] ?? new JsonArray())
            {
                if ((string)preview["rewardType"] == "resource")
                {
                    JsonNode details = preview["details"];
                    // The amount is drawn uniformly from min to max inclusive; the +1 is needed
                    // because Next excludes its upper bound. Two collections of the same
                    // expedition can therefore pay different amounts.
                    var reward = new JsonObject { ["type"] = "resource", ["name"] = (string)details["name"], ["amount"] = Random.Shared.Next((int)details["min"], (int)details["max"] + 1) };
                    Grant(user, reward);
                    rewards.Add(reward);
                }
            }
            string tableId = (string)Find(Config()["expeditions"]["expeditions"], (string)job["expeditionId"])["rewardTableId"];
            var token = new JsonObject { ["rewardTableId"] = tableId, ["created"] = now, ["rewards"] = rewards };
            user["redeemables"][uuid] = token;
            var regiments = new JsonObject();
            foreach (KeyValuePair<string, JsonNode> regiment in (JsonObject)user["regiments"])
            {
                if (regiment.Value["onExpedition"] != null && (bool)regiment.Value["onExpedition"])
                {
                    regiment.Value["onExpedition"] = false;
                    regiments[regiment.Key] = new JsonObject { ["onExpedition"] = false };
                }
            }
            ((JsonObject)user["queues"]).Remove("expedition");
            return new JsonObject
            {
                ["queues"] = user["queues"].DeepClone(),
                ["resources"] = user["resources"].DeepClone(),
                ["regiments"] = regiments,
                ["redeemables"] = new JsonObject { [uuid] = token.DeepClone() }
            }.ToJsonString();
        }

        // A won mission liberates its shire: the mission leaves the shire's state, and the shire's liberation reward (its
        // shireUnlockRewards, which the briefing shows) is paid and answered as the redeemable of the client's uuid. A lost
        // battle wins nothing. A won battle of the brigand island (the shire of the PVSE point of interest) liberates
        // nothing: the medals won (the medal ids the player gave the regiments) are recorded on the assault's level,
        // and the assault, its level's one battle fought, is over (the island open again).
        private string FinishBattle(JsonObject user, JsonObject payload, int now)
        {
            string uuid = Text(payload, "uuid");
            var token = new JsonObject { ["created"] = now, ["rewards"] = new JsonArray() };
            var diff = new JsonObject();
            bool pvse = false;
            foreach (JsonNode poi in (JsonArray)Config()["poi"])
            {
                pvse |= ((string)poi["type"]).ToLower() == "pvse" && (string)poi["shire_id"] == Text(payload, "shireId");
            }
            if (pvse && (bool?)payload["battleResults"]?["isVictory"] == true)
            {
                var medalIds = new List<string> { "bronze", "silver", "gold" };
                JsonObject pvseState = (JsonObject)user["world"]["pvseBattleMode"];
                string levelId = (string)pvseState["currentLevelId"];
                int medal = (int?)pvseState["levels"][levelId]?["medal"] ?? 0;
                foreach (var player in (JsonObject)payload["battleResults"]["regiments"] ?? new JsonObject())
                {
                    foreach (var regiment in (JsonObject)player.Value)
                    {
                        foreach (JsonNode itemId in (JsonArray)regiment.Value["itemIds"] ?? new JsonArray())
                        {
                            medal = Math.Max(medal, medalIds.IndexOf((string)itemId) + 1);
                        }
                    }
                }
                pvseState["levels"][levelId] = new JsonObject { ["medal"] = medal };
                pvseState["accessState"] = "OPEN";
                pvseState["stateChangeTimestamp"] = now;
                pvseState["currentLevelBattleCount"] = (int)pvseState["currentLevelBattleCount"] + 1;
                JsonNode shire = Find(user["world"]["shires"], Text(payload, "shireId"));
                ((JsonObject)shire).Remove("mission");
                diff["world"] = new JsonObject { ["pvseBattleMode"] = pvseState.DeepClone(), ["shires"] = new JsonArray(shire.DeepClone()) };
            }
            else if ((bool?)payload["battleResults"]?["isVictory"] == true)
            {
                JsonNode shire = Find(user["world"]["shires"], Text(payload, "shireId"));
                ((JsonObject)shire).Remove("mission");
                foreach (JsonNode reward in (JsonArray)shire["shireUnlockRewards"] ?? new JsonArray())
                {
                    Grant(user, reward);
                    ((JsonArray)token["rewards"]).Add(reward.DeepClone());
                }
                diff["world"] = new JsonObject { ["shires"] = new JsonArray(shire.DeepClone()) };
                diff["resources"] = user["resources"].DeepClone();
                // the won missions' counter, which the config's achievements count
                JsonNode counters = user["metaData"]["counters"];
                counters["missionsWon"] = ((int?)counters["missionsWon"] ?? 0) + 1;
                diff["metaData"] = user["metaData"].DeepClone();
            }
            user["redeemables"][uuid] = token;
            diff["redeemables"] = new JsonObject { [uuid] = token.DeepClone() };
            return diff.ToJsonString();
        }

        // A shire's mission gets another enemy target: before its replacement is free (its respawnableAt), forcing it costs
        // the battle type's missionRespawn price; the shire's next mission of Data/missions.json (another army) takes its
        // place, free to replace again after the type's timer.
        private string ReplaceMissionTarget(JsonObject user, string shireId, bool force, int now)
        {
            JsonNode shire = Find(user["world"]["shires"], shireId);
            JsonNode mission = shire?["mission"];
            if (mission == null || mission["respawnableAt"] == null)
            {
                throw new BackendError("MissionNotReplaceableException", "shire " + shireId + " has no replaceable mission");
            }
            JsonNode respawn = Config()["gameconfig"]["battleConfig"]["typeConfig"][(string)mission["type"]]["missionRespawn"];
            if ((int)mission["respawnableAt"] > now)
            {
                if (!force)
                {
                    throw new BackendError("MissionNotReplaceableYetException", "shire " + shireId + "'s mission is not replaceable yet");
                }
                Spend(user, (string)respawn["price"]["resource"], (int)respawn["price"]["amount"]);
            }
            var missions = new List<JsonNode>();
            foreach (JsonNode entry in (JsonArray)_missions)
            {
                if ((string)entry["id"] == shireId)
                {
                    missions.Add(entry["mission"]);
                }
            }
            int current = missions.FindIndex(other => (string)other["id"] == (string)mission["id"]);
            // A shire's missions rotate in file order. With three entries and the current one at
            // index 2, (2 + 1) % 3 gives 0, the first again. A current id not in the file gives
            // index -1, and so the first mission.
            JsonNode next = missions[(current + 1) % missions.Count].DeepClone();
            next["respawnableAt"] = now + (int)respawn["timerLength"];
            shire["mission"] = next;
            return new JsonObject
            {
                ["resources"] = user["resources"].DeepClone(),
                ["world"] = new JsonObject { ["shires"] = new JsonArray(shire.DeepClone()) }
            }.ToJsonString();
        }

        private string UnlockExpeditionRegimentSlot(JsonObject user, string slotId)
        {
            // a slot costs the config's price, which the client shows on its buy popup
            JsonNode cost = Find(Config()["expeditions"]["regimentSlots"], slotId)?["cost"];
            if (cost != null)
            {
                Spend(user, (string)cost["resource"], (int)cost["amount"]);
            }
            var slots = (JsonArray)user["expeditionData"]["unlockedRegimentSlots"];
            slots.Add(slotId);
            return new JsonObject { ["resources"] = user["resources"].DeepClone(), ["expeditionData"] = user["expeditionData"].DeepClone() }.ToJsonString();
        }

        // Provinces: exploring one costs the config's price and takes its unlock time; finishing it early costs
        // hard currency by the instant finish cost curve over the time left.
        private string UnlockProvince(JsonObject user, string provinceId, int now)
        {
            JsonNode province = Find(Config()["provinces"], provinceId);
            if (province == null)
            {
                throw new BackendError("UnknownProvinceException", "no province " + provinceId);
            }
            JsonNode cost = province["cost"];
            if (cost != null)
            {
                Spend(user, (string)cost["resource"], (int)cost["amount"]);
            }
            user["queues"]["provinces"][provinceId] = new JsonObject { ["id"] = provinceId, ["availableAt"] = now + (int)province["unlockTime"] };
            // an unlocking province is no longer a next province (the client takes it off its list as it starts the unlock)
            var nextProvinces = (JsonArray)user["world"]["nextProvinces"];
            foreach (JsonNode next in nextProvinces)
            {
                if ((string)next == provinceId)
                {
                    nextProvinces.Remove(next);
                    break;
                }
            }
            return new JsonObject { ["queues"] = user["queues"].DeepClone(), ["resources"] = user["resources"].DeepClone() }.ToJsonString();
        }

        private string FinishProvinceUnlock(JsonObject user, string provinceId, bool instantly, int now)
        {
            var queues = (JsonObject)user["queues"]["provinces"];
            JsonNode queue = queues[provinceId];
            if (queue == null || (!instantly && (int)queue["availableAt"] > now))
            {
                throw new BackendError("ProvinceNotUnlockingException", "province " + provinceId + " is not ready");
            }
            if (instantly)
            {
                // finishing early ends the timer; the client then discovers the province (finish_province_unlock)
                Spend(user, HardCurrency(), InstantFinishCost((int)queue["availableAt"] - now));
                queue["availableAt"] = now;
                return new JsonObject { ["queues"] = user["queues"].DeepClone(), ["resources"] = user["resources"].DeepClone() }.ToJsonString();
            }
            queues.Remove(provinceId);
            ((JsonArray)user["world"]["provinces"]).Add(provinceId);
            // the discovered province's shires become playable, each with its mission (Data/missions.json)
            var shires = new JsonArray();
            foreach (JsonNode shire in (JsonArray)Config()["shires"])
            {
                JsonNode playable = (string)shire["provinceId"] == provinceId ? Find(_missions, (string)shire["id"]) : null;
                if (playable != null)
                {
                    ((JsonArray)user["world"]["shires"]).Add(playable.DeepClone());
                    shires.Add(playable.DeepClone());
                }
            }
            return new JsonObject
            {
                ["queues"] = user["queues"].DeepClone(),
                ["resources"] = user["resources"].DeepClone(),
                ["world"] = new JsonObject { ["nextProvinces"] = user["world"]["nextProvinces"].DeepClone(), ["shires"] = shires }
            }.ToJsonString();
        }

        private string PromoteRegiment(JsonObject user, string regimentId)
        {
            JsonNode regiment = Regiment(user, regimentId);
            int starLevel = (int)regiment["starLevel"] + 1;
            // the config's promotion to the next star level (its index) costs its price
            JsonNode cost = Find(Config()["regiments"], regimentId)["promotions"][starLevel]["cost"];
            Spend(user, (string)cost["resource"], (int)cost["amount"]);
            regiment["starLevel"] = starLevel;
            return new JsonObject
            {
                ["regiments"] = new JsonObject { [regimentId] = new JsonObject { ["starLevel"] = starLevel } },
                ["resources"] = user["resources"].DeepClone()
            }.ToJsonString();
        }

        // A training card from the inventory, at its place in the regiment's upgrade set: it costs the config's
        // price, adds its stats to the regiment's and finishes that place of the set.
        private string UpgradeRegimentInSet(JsonObject user, string regimentId, string setId, int setIndex)
        {
            JsonNode regiment = Regiment(user, regimentId);
            JsonNode setItem = regiment["upgradeSetStates"][setId]["upgrades"][setIndex];
            JsonNode upgrade = Find(Config()["regimentUpgrades"], (string)setItem["upgradeId"]);
            JsonNode owned = Find(user["inventory"]["regimentUpgrades"], (string)upgrade["id"]);
            if (owned == null || (int)owned["amount"] < 1)
            {
                throw new BackendError("NotEnoughUpgradesException", "no training card " + upgrade["id"]);
            }
            Spend(user, (string)upgrade["cost"]["resource"], (int)upgrade["cost"]["amount"]);
            owned["amount"] = (int)owned["amount"] - 1;
            AddStats(regiment, upgrade);
            setItem["state"] = "finished";
            return new JsonObject
            {
                ["regiments"] = UpgradedRegimentDiff(regiment, regimentId),
                ["inventory"] = new JsonObject { ["regimentUpgrades"] = user["inventory"]["regimentUpgrades"].DeepClone() },
                ["resources"] = user["resources"].DeepClone()
            }.ToJsonString();
        }

        // A set whose cards are all trained: it finishes, and its completion bonus upgrades add their stats.
        private string FinishRegimentUpgradeSet(JsonObject user, string regimentId, string setId)
        {
            JsonNode regiment = Regiment(user, regimentId);
            JsonNode set = regiment["upgradeSetStates"][setId];
            foreach (JsonNode item in (JsonArray)set["upgrades"])
            {
                if ((string)item["state"] != "finished")
                {
                    throw new BackendError("UpgradeSetNotFinishedException", "set " + setId + " has cards to train");
                }
            }
            foreach (JsonNode bonus in (JsonArray)Find(Config()["regimentUpgradeSets"], setId)["completionBonus"] ?? new JsonArray())
            {
                AddStats(regiment, Find(Config()["regimentUpgrades"], (string)bonus));
            }
            set["state"] = "finished";
            return new JsonObject { ["regiments"] = UpgradedRegimentDiff(regiment, regimentId) }.ToJsonString();
        }

        // Training cards sold from the inventory: they leave it, and each pays the config's revenue.
        private string DestroyRegimentUpgrade(JsonObject user, string upgradeId, int amount)
        {
            JsonNode owned = Find(user["inventory"]["regimentUpgrades"], upgradeId);
            if (owned == null || (int)owned["amount"] < amount)
            {
                throw new BackendError("NotEnoughUpgradesException", "not " + amount + " training cards " + upgradeId);
            }
            owned["amount"] = (int)owned["amount"] - amount;
            JsonNode revenue = Find(Config()["regimentUpgrades"], upgradeId)["revenue"];
            if (revenue != null)
            {
                JsonNode stock = user["resources"][(string)revenue["resource"]];
                stock["stock"] = (int)stock["stock"] + (int)revenue["amount"] * amount;
            }
            return new JsonObject
            {
                ["inventory"] = new JsonObject { ["regimentUpgrades"] = user["inventory"]["regimentUpgrades"].DeepClone() },
                ["resources"] = user["resources"].DeepClone()
            }.ToJsonString();
        }

        private static void AddStats(JsonNode regiment, JsonNode upgrade)
        {
            foreach (KeyValuePair<string, JsonNode> stat in (JsonObject)upgrade["details"]["stats"])
            {
                regiment["stats"][stat.Key] = ((double?)regiment["stats"][stat.Key] ?? 0) + (double)stat.Value;
            }
        }

        private static JsonObject UpgradedRegimentDiff(JsonNode regiment, string regimentId)
        {
            return new JsonObject { [regimentId] = new JsonObject { ["stats"] = regiment["stats"].DeepClone(), ["upgradeSetStates"] = regiment["upgradeSetStates"].DeepClone() } };
        }

        // Paid recoveries cost hard currency by the instant finish curve over the time left; rewarded ones are free.
        private string RecoverRegiments(JsonObject user, JsonObject payload, int now)
        {
            var diff = new JsonObject();
            bool free = payload["free"] != null && (bool)payload["free"];
            foreach (JsonNode id in (JsonArray)payload["regimentIds"] ?? new JsonArray())
            {
                JsonNode regiment = Regiment(user, (string)id);
                if (!free)
                {
                    Spend(user, HardCurrency(), InstantFinishCost((int)regiment["availableAt"] - now));
                }
                regiment["availableAt"] = 0;
                diff[(string)id] = new JsonObject { ["availableAt"] = 0 };
            }
            return new JsonObject { ["regiments"] = diff, ["resources"] = user["resources"].DeepClone() }.ToJsonString();
        }

        // The player's name: stored as given, unless another player holds it (UpdatePlayerNameFailedException, TAKEN);
        // answered as the player.
        private string UpdatePlayerName(string userId, JsonObject user, string name)
        {
            foreach (var other in _users)
            {
                if (other.Key != userId && string.Equals((string)other.Value["player"]["name"], name, StringComparison.OrdinalIgnoreCase))
                {
                    // Names that differ only in case count as taken. Any other name, an empty one
                    // included, is stored as given.
                    throw new BackendError("UpdatePlayerNameFailedException", "the name " + name + " is taken") { SubType = "TAKEN" };
                }
            }
            user["player"]["name"] = name;
            return new JsonObject { ["player"] = user["player"].DeepClone() }.ToJsonString();
        }

        private string EquipItem(JsonObject user, string regimentId, string itemId)
        {
            if (((JsonObject)user["itemStates"])[itemId] == null)
            {
                throw new BackendError("UnknownItemException", "no item " + itemId);
            }
            JsonNode regiment = Regiment(user, regimentId);
            var items = (JsonArray)regiment["items"];
            if (items == null)
            {
                items = new JsonArray();
                regiment["items"] = items;
            }
            if (!Contains(items, itemId))
            {
                items.Add(itemId);
            }
            return RegimentDiff(user, regimentId, new JsonObject { ["items"] = items.DeepClone() });
        }

        // Forging: taking an item to its next level costs the config's base value for its item group times the scalar
        // table at its level (conversionRates.itemUpgrade, as the client's ItemFusionController computes it) and takes the
        // duration computed the same way; until then the item waits in queues.itemStates with the level it reaches.
        private string UpgradeItem(JsonObject user, string itemId, int now)
        {
            JsonNode state = ((JsonObject)user["itemStates"])[itemId];
            if (state == null)
            {
                throw new BackendError("UnknownItemException", "no item " + itemId);
            }
            int level = (int)state["level"];
            Spend(user, (string)Config()["conversionRates"]["itemUpgrade"]["resourceType"], ItemUpgradeValue(state, "cost", level));
            int duration = ItemUpgradeValue(state, "duration", level);
            user["queues"]["itemStates"][itemId] = new JsonObject { ["itemId"] = (string)state["itemId"], ["level"] = level + 1, ["createdAt"] = now, ["availableAt"] = now + duration };
            return new JsonObject { ["queues"] = user["queues"].DeepClone(), ["resources"] = user["resources"].DeepClone() }.ToJsonString();
        }

        // Finishing a forging early costs hard currency by the item upgrade's instant finish cost curve over the time left;
        // the item reaches its level and leaves the queue.
        private string InstantFinishItemUpgrade(JsonObject user, string itemId, int now)
        {
            var queue = (JsonObject)user["queues"]["itemStates"];
            JsonNode queued = queue[itemId];
            if (queued == null)
            {
                throw new BackendError("ItemNotUpgradingException", "item " + itemId + " is not being forged");
            }
            string curveId = (string)Config()["conversionRates"]["itemUpgrade"]["instantFinishCostCurveId"];
            Spend(user, HardCurrency(), InstantFinishCost((int)queued["availableAt"] - now, curveId));
            JsonNode state = user["itemStates"][itemId];
            state["level"] = (int)queued["level"];
            queue.Remove(itemId);
            return new JsonObject
            {
                ["itemStates"] = new JsonObject { [itemId] = state.DeepClone() },
                ["queues"] = user["queues"].DeepClone(),
                ["resources"] = user["resources"].DeepClone()
            }.ToJsonString();
        }

        // Selling an item: it leaves the item states and pays what destroying it gives back, the crafting factor's share of
        // what forging it to its level cost (conversionRates.itemUpgrade, as the client's ItemFusionController computes it).
        private string SellItem(JsonObject user, string itemId)
        {
            var states = (JsonObject)user["itemStates"];
            JsonNode state = states[itemId];
            if (state == null)
            {
                throw new BackendError("UnknownItemException", "no item " + itemId);
            }
            JsonNode rates = Config()["conversionRates"]["itemUpgrade"];
            double factor = (double)rates["craftingFactor"];
            int invested = 0;
            for (int level = 1; level < (int)state["level"]; level++)
            {
                invested += ItemUpgradeValue(state, "cost", level);
            }
            JsonNode stock = user["resources"][(string)rates["resourceType"]];
            stock["stock"] = (int)stock["stock"] + (factor < 0 ? 0 : (int)Math.Floor(invested * factor));
            states.Remove(itemId);
            return new JsonObject { ["removedItemStates"] = new JsonArray(itemId), ["resources"] = user["resources"].DeepClone() }.ToJsonString();
        }

        // A forging whose time has come is done: the client completes it by itself and sends nothing, and reads the item's
        // level from itemStates when it loads the state again.
        private static void FinishItemUpgrades(JsonObject user, int now)
        {
            var queue = (JsonObject)user["queues"]["itemStates"];
            foreach (var queued in new List<KeyValuePair<string, JsonNode>>(queue))
            {
                if ((int)queued.Value["availableAt"] <= now)
                {
                    user["itemStates"][queued.Key]["level"] = (int)queued.Value["level"];
                    queue.Remove(queued.Key);
                }
            }
        }

        // An item's upgrade cost or duration (kind "cost" or "duration") at the level: its rarity's base value for its item
        // group (conversionRates.itemUpgrade) times the scalar table's value at the level (its last value past its end),
        // rounded.
        private int ItemUpgradeValue(JsonNode state, string kind, int level)
        {
            JsonNode item = Find(Config()["items"], (string)state["itemId"]);
            JsonNode value = Config()["conversionRates"]["itemUpgrade"]["itemValue"][(string)item["rarity"]];
            JsonNode baseValue = value?[kind + "BaseValue"][(string)item["itemGroup"]];
            if (baseValue == null)
            {
                return 0;
            }
            var scalars = (JsonArray)Find(Config()["scalarTables"], (string)value[kind + "Scalar"], "scalarMapName")["scalarLvl"];
            return (int)Math.Round((int)baseValue * (double)scalars[Math.Min(level, scalars.Count - 1)]);
        }

        // A consumable from the inventory on a regiment: it costs the config's price, and its effect (the xp of its
        // details' amount, as the client's ConsumablePresenter reads it) goes to the regiment, which ranks up through its
        // template's levels that the xp reaches.
        private string ApplyConsumable(JsonObject user, string regimentId, string consumableId)
        {
            JsonNode regiment = Regiment(user, regimentId);
            foreach (JsonNode consumable in (JsonArray)user["inventory"]["consumables"])
            {
                if ((string)consumable["id"] == consumableId && (int)consumable["amount"] > 0)
                {
                    JsonNode config = Find(Config()["consumables"], consumableId);
                    Spend(user, (string)config["cost"]["resource"], (int)config["cost"]["amount"]);
                    consumable["amount"] = (int)consumable["amount"] - 1;
                    int xp = ((int?)regiment["xp"] ?? 0) + (int)config["effect"]["details"]["amount"];
                    int level = (int)regiment["level"];
                    JsonNode template = Find(Config()["regiment_templates"], (string)regiment["template"]);
                    foreach (JsonNode rank in (JsonArray)template["levels"])
                    {
                        if ((int)rank["level"] > level && (int)rank["xp"] <= xp)
                        {
                            level = (int)rank["level"];
                        }
                    }
                    regiment["xp"] = xp;
                    regiment["level"] = level;
                    return new JsonObject
                    {
                        ["regiments"] = new JsonObject { [regimentId] = new JsonObject { ["xp"] = xp, ["level"] = level } },
                        ["inventory"] = new JsonObject { ["consumables"] = user["inventory"]["consumables"].DeepClone() },
                        ["resources"] = user["resources"].DeepClone()
                    }.ToJsonString();
                }
            }
            throw new BackendError("NotEnoughConsumablesException", "no consumable " + consumableId);
        }

        private string FinishTutorial(JsonObject user, string tutorialId, string stepId, int now)
        {
            var state = new JsonObject { ["lastStep"] = stepId ?? string.Empty, ["finishedAt"] = stepId == null ? now : 0 };
            user["tutorialStates"][tutorialId] = state;
            return new JsonObject { ["tutorialStates"] = new JsonObject { [tutorialId] = state.DeepClone() } }.ToJsonString();
        }

        private string BuyMerchantItem(JsonObject user, string itemId)
        {
            JsonNode item = user["merchant"] == null ? null : Find(user["merchant"]["items"], itemId);
            if (item == null || (bool)item["used"])
            {
                throw new BackendError("MerchantItemNotAvailableException", "no merchant item " + itemId);
            }
            Spend(user, (string)item["cost"]["resource"], (int)item["cost"]["amount"]);
            Grant(user, item["reward"]);
            item["used"] = true;
            return new JsonObject { ["merchant"] = user["merchant"].DeepClone(), ["resources"] = user["resources"].DeepClone() }.ToJsonString();
        }

        // A shop item: real-money ones (type "iap") answer unpaid; one bought with game currency costs its current
        // availability's price (the user's shop item details, as the client shows it), and its contents (the stand-in
        // config's "contents") go to the player and come back as a reward token redeemable under the purchase's uuid.
        private string BuyShopItem(JsonObject user, string uuid, string shopItemId, int now)
        {
            JsonNode item = Find(Config()["shop"], shopItemId);
            if (item == null || (string)item["type"] == "iap")
            {
                throw new BackendError("PaymentValidationException", "the purchase was not paid");
            }
            JsonNode availability = null;
            foreach (JsonNode offer in (JsonArray)user["transientState"]["shopItemDetails"][shopItemId]?["availabilities"] ?? new JsonArray())
            {
                if ((int)offer["from"] <= now && now < (int)offer["until"])
                {
                    availability = offer;
                }
            }
            if (availability == null)
            {
                throw new BackendError("ShopItemNotAvailableException", "shop item " + shopItemId + " is not on offer");
            }
            JsonNode cost = availability["cost"];
            if (cost != null)
            {
                Spend(user, (string)cost["resource"], (int)cost["amount"]);
            }
            var contents = (JsonArray)item["contents"] ?? new JsonArray();
            var diff = new JsonObject();
            foreach (JsonNode reward in contents)
            {
                if ((string)reward["type"] == "regiment")
                {
                    // a locked regiment (the transient state's) joins the player's regiments
                    string regimentId = (string)reward["name"];
                    var locked = (JsonObject)user["transientState"]["lockedRegiments"];
                    JsonNode regiment = locked[regimentId];
                    locked.Remove(regimentId);
                    user["regiments"][regimentId] = regiment;
                    diff["newRegiments"] = new JsonObject { [regimentId] = regiment.DeepClone() };
                    diff["transientState"] = new JsonObject { ["removedLockedRegiments"] = new JsonArray(regimentId) };
                }
                else
                {
                    Grant(user, reward);
                }
            }
            var token = new JsonObject { ["rewardTableId"] = shopItemId, ["created"] = now, ["quality"] = string.Empty, ["rewards"] = contents.DeepClone(), ["used"] = false };
            user["redeemables"][uuid] = token;
            diff["resources"] = user["resources"].DeepClone();
            diff["redeemables"] = new JsonObject { [uuid] = token.DeepClone() };
            return diff.ToJsonString();
        }

        // The merchant's stock comes back, to regenerate again an hour later; reloaded before its time, the player pays
        // its regeneration cost.
        private string ReloadMerchant(JsonObject user, bool paying, int now)
        {
            if (paying)
            {
                JsonNode cost = user["transientState"]["merchant"]["regenerationCost"];
                Spend(user, (string)cost["resource"], (int)cost["amount"]);
            }
            foreach (JsonNode item in (JsonArray)user["merchant"]["items"])
            {
                item["used"] = false;
            }
            // After a reload, paid or not, the merchant regenerates an hour later. An unpaid
            // reload is accepted at any time, because the regeneration time is not compared with
            // now.
            user["merchant"]["regenerationTime"] = now + 3600;
            return new JsonObject { ["merchant"] = user["merchant"].DeepClone(), ["resources"] = user["resources"].DeepClone() }.ToJsonString();
        }

        // The day's reward of the login reward set goes to the player; the set is rewarded up to that day.
        private string CollectDailyLoginRewards(JsonObject user, string uuid)
        {
            var actions = (JsonArray)user["pendingActions"];
            foreach (JsonNode action in actions)
            {
                if ((string)action["uuid"] == uuid)
                {
                    JsonNode details = action["details"];
                    int day = (int)details["rewardedDay"];
                    JsonNode rewards = Find(Config()["loginRewards"], (string)details["rewardedBonusSetId"], "loginRewardSetId")["loginRewards"];
                    Grant(user, rewards[day - 1]);
                    user["loginRewards"]["lastRewardedDay"] = day;
                    actions.Remove(action);
                    return new JsonObject
                    {
                        ["pendingActions"] = actions.DeepClone(),
                        ["resources"] = user["resources"].DeepClone(),
                        ["loginRewards"] = user["loginRewards"].DeepClone()
                    }.ToJsonString();
                }
            }
            throw new BackendError("UnknownPendingActionException", "no pending action " + uuid);
        }

        private static void Grant(JsonObject user, JsonNode reward)
        {
            // Only rewards of type "resource" are granted; a reward of any other type leaves the
            // player unchanged.
            if ((string)reward["type"] == "resource")
            {
                JsonNode stock = user["resources"][(string)reward["name"]];
                stock["stock"] = (int)stock["stock"] + (int)reward["amount"];
            }
        }

        private static JsonNode Regiment(JsonObject user, string regimentId)
        {
            JsonNode regiment = regimentId == null ? null : user["regiments"][regimentId];
            if (regiment == null)
            {
                throw new BackendError("UnknownRegimentException", "no regiment " + regimentId);
            }
            return regiment;
        }

        private static string RegimentDiff(JsonObject user, string regimentId, JsonObject changes)
        {
            return new JsonObject { ["regiments"] = new JsonObject { [regimentId] = changes } }.ToJsonString();
        }

        private static void Spend(JsonObject user, string resource, int amount)
        {
            JsonNode stock = user["resources"][resource];
            if (stock == null || (int)stock["stock"] < amount)
            {
                throw new BackendError("NotEnoughResourcesException", "not enough " + resource);
            }
            stock["stock"] = (int)stock["stock"] - amount;
        }

        // The config's instant finish cost curve ([seconds, cost] points, linear between them) at the time left; the
        // general one unless a curve is named.
        private int InstantFinishCost(int secondsLeft, string curveId = null)
        {
            if (secondsLeft <= 0)
            {
                return 0;
            }
            curveId = curveId ?? (string)Config()["conversionRates"]["instantFinish"]["costCurve"];
            var points = (JsonArray)Find(Config()["cost_curves"], curveId)["curve"];
            double previousX = 0, previousY = 0;
            foreach (JsonNode point in points)
            {
                double x = (double)point[0], y = (double)point[1];
                if (secondsLeft <= x)
                {
                    return (int)Math.Ceiling(x == previousX ? y : previousY + (y - previousY) * (secondsLeft - previousX) / (x - previousX));
                }
                previousX = x;
                previousY = y;
            }
            return (int)Math.Ceiling(previousY);
        }

        private string HardCurrency()
        {
            return (string)Config()["gameconfig"]["hardCurrencyResource"] ?? "hardCurrency";
        }

        private JsonNode Config()
        {
            if (_config == null)
            {
                _config = JsonNode.Parse(_configJson);
            }
            return _config;
        }

        private static JsonNode Find(JsonNode array, string id, string key = "id")
        {
            foreach (JsonNode entry in (JsonArray)array)
            {
                if ((string)entry[key] == id)
                {
                    return entry;
                }
            }
            return null;
        }

        private static bool Contains(JsonArray array, string value)
        {
            foreach (JsonNode entry in array)
            {
                if ((string)entry == value)
                {
                    return true;
                }
            }
            return false;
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
                    // A body without a "payload" field, or whose JSON is not an object, gives an
                    // empty payload. Text then returns null for every key; JSON that does not
                    // parse throws and is answered with 500.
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
            /// <summary>
            /// A BackendError without a status is answered with 500. Any other exception also gets
            /// 500, with its type name as the error's type.
            /// </summary>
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

            // the error's detail that the client reads from some types (subType)
            public string SubType { get; set; }
        }
    }
}
