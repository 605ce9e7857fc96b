/*
 * Runs the client's login messages against a game server started on a free local port for each
 * test, with MetaData.ApiEndpoint pointed at it. The first test sends through Request, which signs
 * each message, sends it as a WWW and pumps frames until it completes. Send then demands success,
 * while Fail demands a 500 and returns the error type named in the body. Credentials flow forward:
 * Register's answer signs Authenticate, and both answers sign Login. The second test uses the
 * Server component's queue instead.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Alsanor.LitJSON;
using Hero.Network;
using UnityEngine;
using Xunit;

namespace Tests.Network
{
    // Registration, authentication and login against the game server stand-in: the client's own messages, signed by its
    // RequestSigning, sent as WWW requests that the frame loop waits on.
    // (Hero.Network.Server sends them the same way in the game; the Player runs it against the stand-in.)
    public class LoginTests : IDisposable
    {
        private readonly GameServer.HeroGameServer _server;
        /// <summary>
        /// Carries cookies from each response into the next request, so one test's calls share one
        /// server session.
        /// </summary>
        private readonly CookieStore _cookies = new CookieStore();

        public LoginTests()
        {
            // Same free-port trick: bind port 0, read the port, release it for the server.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _server = new GameServer.HeroGameServer(port);
            _server.Start();
            MetaData.ApiEndpoint = _server.BaseUrl;
        }

        /// <summary>
        /// xUnit calls this after each test, so each server instance is shut down.
        /// </summary>
        public void Dispose()
        {
            _server.Dispose();
        }

        [Fact]
        public void RegistersAuthenticatesAndLoadsTheSessionAndConfiguration()
        {
            // Register goes out unsigned; the device credentials it returns sign every later
            // request.
            var device = JsonMapper.ToObject<CredentialsResponsePayload>(Send(new Register(null, "device-1"), null, null));
            Assert.False(string.IsNullOrEmpty(device.UserId));

            var session = JsonMapper.ToObject<CredentialsResponsePayload>(Send(new Authenticate(device.UserId, "device-1"), device, null));
            Assert.Equal(device.UserId, session.UserId);
            // Authenticate returns session credentials for the same user but with a different
            // password.
            Assert.NotEqual(device.Password, session.Password);

            // Signed with both credential sets; the "de" language must come back as the matched
            // locale.
            JsonData login = JsonMapper.ToObject(Send(new Login(device.UserId, string.Empty, "DE", "de"), device, session));
            Assert.Equal("de", (string)login["user"]["settings"]["matchedLocale"]);
            Assert.Equal(500, (int)login["user"]["resources"]["gold"]["stock"]);

            string config = Get((string)login["setup"]["config_file_url"]);
            // The downloaded config's lowercase MD5 must equal the hash that login announced.
            Assert.Equal((string)login["setup"]["config_file_hash"], Hero.Security.SecurePlayerPrefs.GenerateMD5(config).ToLower());
            var instantFinish = new CostCurve(JsonMapper.ToObject<ParsedConfigFileCurves>(config).cost_curves[0]);
            // The first cost curve at 1830 must give 10.5, compared to one decimal place.
            Assert.Equal(10.5f, instantFinish.Evaluate(1830), 1);

            // without a session the backend refuses; a purchase answers unpaid
            Assert.Equal("NoSessionException", Fail(new Login(device.UserId), device, null));
            var buy = new BuyShopItem(device.UserId, new BuyShopItem.PayloadData { uuid = "tx-1", shopItemId = "crowns_pack" });
            Assert.Equal("PaymentValidationException", Fail(buy, device, session));
        }

        // Hero.Network.Server as the game sends through it: a message that needs credentials, sent before there are
        // any, fails to its caller, and the queue goes on to the next message.
        [Fact]
        public void AMessageSentBeforeTheCredentialsFailsAndTheQueueGoesOn()
        {
            var server = new GameObject("Server").AddComponent<Server>();
            Exception error = null;
            CredentialsResponsePayload device = null;

            // Login needs credentials that do not exist yet, so only its error callback is
            // expected to run.
            server.SendAsync<CredentialsResponsePayload>(new Login("user-1"), null, e => error = e);
            server.SendAsync<CredentialsResponsePayload>(new Register(null, "device-2"), r => device = r);
            // Up to 300 frames of 10 ms. Register's answer arriving shows the queue moved past the
            // failed Login.
            for (int frame = 0; device == null && frame < 300; frame++)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(10);
            }

            Assert.IsType<NoSessionException>(error);
            Assert.False(string.IsNullOrEmpty(device.UserId));
            UnityEngine.Object.Destroy(server.gameObject);
        }

        /// <summary>
        /// Reads only cost_curves from the config JSON.
        /// </summary>
        private class ParsedConfigFileCurves
        {
            public ParsedCostCurve[] cost_curves;
        }

        private WWW Request(IHeroMessage msg, IHeroCredentials sbs, IHeroCredentials session)
        {
            string url = string.Format("{0}/{1}", MetaData.ApiEndpoint, msg.Endpoint);
            WWWForm form = null;
            if (msg.Method == "POST")
            {
                form = new WWWForm();
                // Only POST messages carry a body, as one form field holding the payload JSON.
                form.AddField("payload", JsonMapper.ToJson(msg.Payload));
            }
            string path = new Uri(url).AbsolutePath;
            string contentType = msg.Method == "POST" ? "application/x-www-form-urlencoded" : null;
            // Taken once, so the date header and both signatures use the same time.
            DateTime now = DateTime.Now;
            var headers = new Dictionary<string, string> { { "x-sbs-id", MetaData.sbsGameId }, { "X-SBS-DATE", RequestSigning.GetSbsDate(now) } };
            if (msg.AddSbsAuth)
                headers.Add("Authorization", RequestSigning.GetRequestSignature(msg.Method, form, contentType, MetaData.sbsGameId, path, sbs, now));
            // A session signature is added only when the message asks for one and a session
            // exists.
            if (msg.AddSessionAuth && session != null)
                headers.Add("Session-Authorization", RequestSigning.GetRequestSignature(msg.Method, form, contentType, MetaData.sbsGameId, path, session, now));
            // The session's user id is preferred over the device's.
            IHeroCredentials user = session ?? sbs;
            if (user != null)
                headers.Add("X-SBS-USER-ID", user.UserId);
            _cookies.AddCookies(ref headers);
            var web = new WWW(url, form != null ? form.data : null, headers);
            Wait(web);
            _cookies.ReadCookies(web);
            return web;
        }

        private string Send(IHeroMessage msg, IHeroCredentials sbs, IHeroCredentials session)
        {
            WWW web = Request(msg, sbs, session);
            Assert.True(string.IsNullOrEmpty(web.error), web.error + " " + web.text);
            return Encoding.UTF8.GetString(web.bytes);
        }

        // the error's type, as the backend classifies it for the client
        private string Fail(IHeroMessage msg, IHeroCredentials sbs, IHeroCredentials session)
        {
            WWW web = Request(msg, sbs, session);
            // The backend reports classified errors as HTTP 500 and names the error type in a JSON
            // body.
            Assert.StartsWith("500", web.error);
            return JsonMapper.ToObject<BackendErrorClassification>(web.text).type;
        }

        private static string Get(string url)
        {
            // A plain GET with no signing or cookies, used for the config file.
            var web = new WWW(url);
            Wait(web);
            Assert.True(string.IsNullOrEmpty(web.error), web.error);
            return web.text;
        }

        private static void Wait(WWW web)
        {
            // Each round runs one player-loop frame and then sleeps 10 ms, for about 3 s in total.
            // A request still unfinished after that fails the assert below.
            for (int frame = 0; !web.isDone && frame < 300; frame++)
            {
                PlayerLoop.RunFrame();
                Thread.Sleep(10);
            }
            Assert.True(web.isDone);
        }
    }
}
