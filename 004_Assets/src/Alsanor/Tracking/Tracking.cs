/*
 * Posts tracking events as JSON to the endpoint given to Init. The first Track after Init sends a
 * session start event before its own event, and a process-exit handler sends the session end
 * event. Every payload merges the caller's data, the provider parameters, the base parameters and
 * the event type, in that order.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using Alsanor.Foundation.Json;
using Alsanor.Tracking.Parameters;

namespace Alsanor.Tracking
{
    /// <summary>
    /// Sends tracking events to the tracking endpoint, each with the parameters of the registered providers.
    /// A session starts with the first event after Init and ends when the process exits.
    /// </summary>
    public static class Tracking
    {
        private const string SessionStartEvent = "sos";
        private const string SessionEndEvent = "eos";

        private static readonly object Lock = new object();
        private static readonly List<IParameterProvider> ParameterProviders = new List<IParameterProvider>();
        private static readonly BaseParameters BaseParameters = new BaseParameters();
        private static readonly HttpClient Client = new HttpClient();
        private static string _endpoint;
        private static bool _sessionRunning;

        /// Asked with the session start event's data whether to send it.
        public static Func<Dictionary<string, object>, bool> onSessionStart;

        /// Fills the session end event's data.
        public static Action<Dictionary<string, object>> onSessionEnd;

        public static string SessionId { get; private set; }

        public static void Init(string endpoint, bool useHttps)
        {
            // An endpoint that already has a scheme is kept as given; otherwise useHttps picks
            // https or http to put in front of it.
            _endpoint = endpoint.Contains("://") ? endpoint : (useHttps ? "https://" : "http://") + endpoint;
            SessionId = Guid.NewGuid().ToString("N");
            _sessionRunning = false;
            AppDomain.CurrentDomain.ProcessExit += (sender, args) => EndSession();
        }

        public static void AddParameterProvider(IParameterProvider provider)
        {
            lock (Lock)
            {
                // Duplicates are ignored; list order is the order in which providers write, so a
                // later provider overwrites a key set by an earlier one.
                if (!ParameterProviders.Contains(provider))
                {
                    ParameterProviders.Add(provider);
                }
            }
        }

        public static void RemoveParameterProvider(IParameterProvider provider)
        {
            lock (Lock)
            {
                ParameterProviders.Remove(provider);
            }
        }

        public static void Track(string type, Dictionary<string, object> data)
        {
            // Before Init there is no endpoint, so the event is dropped and no session starts.
            if (_endpoint == null)
            {
                return;
            }
            StartSession();
            Send(type, data, false);
        }

        private static void StartSession()
        {
            if (_sessionRunning)
            {
                return;
            }
            _sessionRunning = true;
            var data = new Dictionary<string, object>();
            // The flag is already set, so a handler returning false drops only this start event;
            // the session still counts as running and the handler is not asked again.
            if (onSessionStart == null || onSessionStart(data))
            {
                Send(SessionStartEvent, data, false);
            }
        }

        private static void EndSession()
        {
            if (!_sessionRunning)
            {
                return;
            }
            _sessionRunning = false;
            var data = new Dictionary<string, object>();
            if (onSessionEnd != null)
            {
                onSessionEnd(data);
            }
            Send(SessionEndEvent, data, true);
        }

        private static void Send(string type, Dictionary<string, object> data, bool wait)
        {
            var payload = new Dictionary<string, object>(data);
            lock (Lock)
            {
                foreach (var provider in ParameterProviders)
                {
                    provider.AddParametersTo(payload);
                }
            }
            // Written after the providers, so ts, sid and os, and then type, overwrite any key of
            // the same name from the caller or a provider.
            BaseParameters.AddParametersTo(payload);
            payload["type"] = type;

            var content = new StringContent(JSON.Serialize(payload), Encoding.UTF8, "application/json");
            // ContinueWith reads the task's exception, so a failed post is observed and dropped
            // rather than raised.
            var sending = Client.PostAsync(_endpoint, content).ContinueWith(task => task.Exception);
            if (wait)
            {
                // Only the session end waits, and for at most two seconds, so the last event can
                // leave before the process exits without holding up the exit for longer.
                sending.Wait(TimeSpan.FromSeconds(2));
            }
        }
    }
}
