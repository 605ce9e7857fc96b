// Stands in for Unity's engine (UnityEngine.WWW, WWWForm): real HTTP requests through HttpClient. As in
// Unity: POST when there is data, GET otherwise; response header names in capitals, "STATUS" holding the
// status line; error set ("404 Not Found", or the connection failure) when the request did not succeed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseCookies = false });
        volatile bool done;
        byte[] body = new byte[0];
        string failure;
        Dictionary<string, string> received = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public WWW(string url)
            : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form)
            : this(url, form.data, form.headers)
        {
        }

        public WWW(string url, byte[] postData)
            : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            if (url.StartsWith("file://"))
            {
                Task.Run(() => ReadFile(new Uri(url).LocalPath));
                return;
            }
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var header in headers)
                {
                    if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        contentType = header.Value;
                    else
                        request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await client.SendAsync(request).ConfigureAwait(false))
                {
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers.Concat(response.Content.Headers))
                        headers[header.Key.ToUpperInvariant()] = string.Join("\n", header.Value);
                    body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    received = headers;
                    if (!response.IsSuccessStatusCode)
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (HttpRequestException e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            finally
            {
                request.Dispose();
                done = true;
            }
        }

        // A local file (file:// as Unity reads it).
        void ReadFile(string path)
        {
            try
            {
                body = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            done = true;
        }

        public string url { get; private set; }

        public bool isDone
        {
            get { return done; }
        }

        /// <summary>
        /// In this stub, progress is 0 until the request finishes and 1 afterwards, unlike Unity,
        /// where it climbs through fractions as data arrives.
        /// </summary>
        public float progress
        {
            get { return done ? 1f : 0f; }
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public string error
        {
            get { return done ? failure : null; }
        }

        public byte[] bytes
        {
            get { return done ? body : new byte[0]; }
        }

        public int bytesDownloaded
        {
            get { return bytes.Length; }
        }

        public string text
        {
            get { return done ? Encoding.UTF8.GetString(body) : ""; }
        }

        public Dictionary<string, string> responseHeaders
        {
            get { return done ? received : new Dictionary<string, string>(); }
        }

        /// <summary>
        /// Always null in this stub, unlike Unity, which builds a bundle from the downloaded bytes.
        /// </summary>
        public AssetBundle assetBundle
        {
            get { return null; }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where disposing aborts a download that is still
        /// running and frees its resources.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// In this stub, version is ignored and nothing is cached, so each call starts a plain
        /// download, unlike Unity, which keeps bundles in its cache by version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value ?? "")))); }
        }
    }
}
