/*
 * Stands up an HttpListener on a free loopback port as the tracking endpoint and records each
 * posted event as its type plus an optional step on a background task. It then runs the Player
 * once with that URL in the environment, stops the listener and checks which events arrived. The
 * list is shared by the task and the asserts, so each add is locked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading.Tasks;
using Xunit;

namespace Tests.Player
{
    // From the start: the boot scene's tracking sends the session's start, the onramp funnel's first step, the
    // device's information and, as the program exits, the session's end to the tracking endpoint that the setting points at.
    public class TrackingTests
    {
        [Fact]
        public void TheSessionIsTracked()
        {
            // FreePort releases its probe, so this port is only likely to still be free;
            // HttpListener prefixes must end with a slash.
            string url = "http://127.0.0.1:" + PlayerRun.FreePort() + "/w/";
            var endpoint = new HttpListener();
            endpoint.Prefixes.Add(url);
            endpoint.Start();
            var tracked = new List<string>();
            var receiving = Task.Run(() =>
            {
                while (true)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = endpoint.GetContext();
                    }
                    catch (HttpListenerException)
                    {
                        // Stopping the listener in the finally block makes GetContext throw, which
                        // ends the loop.
                        return;
                    }
                    using (var reader = new StreamReader(context.Request.InputStream))
                    {
                        var body = JsonDocument.Parse(reader.ReadToEnd()).RootElement;
                        lock (tracked)
                            tracked.Add(body.GetProperty("type").GetString() + (body.TryGetProperty("step", out var step) ? " " + step : ""));
                    }
                    context.Response.Close();
                }
            });

            Environment.SetEnvironmentVariable("HERO_TRACKING_ENDPOINT", url);
            try
            {
                PlayerRun.Play("frames 300");
            }
            finally
            {
                Environment.SetEnvironmentVariable("HERO_TRACKING_ENDPOINT", null);
                endpoint.Stop();
                receiving.Wait(TimeSpan.FromSeconds(10));
            }

            Assert.Contains("sos", tracked);
            Assert.Contains("funnel Awake", tracked);
            Assert.Contains("device_information", tracked);
            Assert.Contains("eos", tracked);
        }
    }
}
