/*
 * Runs a local HttpListener as the tracking endpoint and sends one merchant offer through
 * Tracking. It then checks the two events that arrive: a session start of type sos, and the
 * merchant event with its item, a paid refresh and a five-character offer id. The two may arrive
 * in either order, so the merchant event is picked by the other event's type.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Hero.Tracking;
using Xunit;

namespace Tests.Foundation
{
    public class TrackingTests
    {
        [Fact]
        public void AMerchantOfferIsSentToTheTrackingEndpointWithTheSessionStart()
        {
            // Binding port 0 lets the OS pick a free port. The socket is stopped at once so the
            // HttpListener can take that port.
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            var port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            var endpoint = new HttpListener();
            endpoint.Prefixes.Add("http://127.0.0.1:" + port + "/w/");
            endpoint.Start();

            // Tracking is given the same host, port and path the listener serves, but without a
            // scheme.
            Alsanor.Tracking.Tracking.Init("127.0.0.1:" + port + "/w/", false);
            var offer = new TrackMerchantData { Purchased = true };
            offer.Items.Add(new TrackMerchantDataItem("sword_1", 1, 150f, "softCurrency", false, true));
            offer.Send();

            var first = ReceiveEvent(endpoint);
            var second = ReceiveEvent(endpoint);
            var sessionStartFirst = first.GetProperty("type").GetString() == "sos";
            var merchant = sessionStartFirst ? second : first;
            Assert.Equal("sos", (sessionStartFirst ? first : second).GetProperty("type").GetString());
            Assert.Equal("merchant", merchant.GetProperty("type").GetString());
            Assert.Equal("sword_1", merchant.GetProperty("item1").GetString());
            Assert.Equal("paid", merchant.GetProperty("refresh").GetString());
            Assert.Equal(5, merchant.GetProperty("offerid").GetString().Length);
            endpoint.Stop();
        }

        /// <summary>
        /// Waits up to 10 seconds for one request, or the assert fails. Cloning the root keeps the
        /// parsed body usable apart from its JsonDocument, and closing the response answers the
        /// sender.
        /// </summary>
        static JsonElement ReceiveEvent(HttpListener endpoint)
        {
            var received = endpoint.GetContextAsync();
            Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
            using (var reader = new StreamReader(received.Result.Request.InputStream))
            {
                var body = JsonDocument.Parse(reader.ReadToEnd()).RootElement.Clone();
                received.Result.Response.Close();
                return body;
            }
        }
    }
}
