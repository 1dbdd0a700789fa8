// Stand-in for the Unity engine (UnityEngine.WWW, WWWForm, Caching, AssetBundle), written from the
// game's calls. WWW does real HTTP with System.Net.Http (GET, or POST of bytes or a WWWForm) on a
// background task; isDone flips when it has finished, and a coroutine that yields it waits until then.
// file:// URLs are read from disk. Downloaded images and asset bundles are blank placeholders.
// A refused connection, an unknown host and an unreachable network are reported in the engine's
// texts ("couldn't connect to host", "Could not resolve host: <host>", "ENETUNREACH").
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_http = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

        readonly string m_url;
        volatile bool m_done;
        byte[] m_bytes;
        string m_error;
        Dictionary<string, string> m_responseHeaders = new Dictionary<string, string>();
        AssetBundle m_assetBundle;
        Texture2D m_texture;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData) : this(url, postData, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_url = url;
            Task.Run(() => Fetch(postData, headers));
        }

        // Fetches the bundle; it is kept in Caching for this run under the url and version.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            WWW www = new WWW(url);
            www.m_cacheVersion = version;
            return www;
        }

        int m_cacheVersion = -1;

        void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                Uri uri = new Uri(m_url);
                if (uri.IsFile)
                {
                    m_bytes = File.ReadAllBytes(uri.LocalPath);
                }
                else if (uri.Scheme == "http" || uri.Scheme == "https")
                {
                    HttpRequestMessage request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                    string contentType = null;
                    if (headers != null)
                    {
                        foreach (KeyValuePair<string, string> h in headers)
                        {
                            if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                    if (postData != null)
                    {
                        request.Content = new ByteArrayContent(postData);
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = s_http.SendAsync(request).GetAwaiter().GetResult())
                    {
                        m_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        Dictionary<string, string> received = new Dictionary<string, string>();
                        received["STATUS"] = "HTTP/" + response.Version + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        foreach (KeyValuePair<string, IEnumerable<string>> h in response.Headers.Concat(response.Content.Headers))
                            received[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        m_responseHeaders = received;
                        if (!response.IsSuccessStatusCode)
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                else
                {
                    m_error = "Unsupported URL";
                }
            }
            catch (Exception e)
            {
                Exception inner = e;
                while (inner.InnerException != null) inner = inner.InnerException;
                m_error = EngineError(inner as SocketException) ?? inner.Message;
            }
            if (m_error == null && m_cacheVersion >= 0) Caching.Remember(m_url, m_cacheVersion);
            m_done = true;
        }

        // The engine's own texts for the socket failures the game tells apart.
        string EngineError(SocketException e)
        {
            if (e == null) return null;
            switch (e.SocketErrorCode)
            {
                case SocketError.ConnectionRefused:
                case SocketError.HostUnreachable:
                    return "couldn't connect to host";
                case SocketError.HostNotFound:
                case SocketError.TryAgain:
                case SocketError.NoData:
                    return "Could not resolve host: " + new Uri(m_url).Host;
                case SocketError.NetworkUnreachable:
                    return "connect failed: ENETUNREACH (Network is unreachable)";
            }
            return null;
        }

        public string url { get { return m_url; } }
        public bool isDone { get { return m_done; } }
        public string error { get { return m_done ? m_error : null; } }
        public Dictionary<string, string> responseHeaders { get { return m_done ? m_responseHeaders : new Dictionary<string, string>(); } }

        public byte[] bytes
        {
            get { return m_done && m_bytes != null ? m_bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                if (!m_done || m_bytes == null) return "";
                string s = Encoding.UTF8.GetString(m_bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // The picture is not decoded: a blank 2x2 texture stands for it.
        public Texture2D texture
        {
            get
            {
                if (m_texture == null) m_texture = new Texture2D(2, 2);
                return m_texture;
            }
        }

        // A blank bundle named after the URL once the download has succeeded.
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_error != null || m_bytes == null) return null;
                if (m_assetBundle == null)
                {
                    m_assetBundle = new AssetBundle();
                    m_assetBundle.name = Path.GetFileName(new Uri(m_url).AbsolutePath);
                }
                return m_assetBundle;
            }
        }

        public void Dispose()
        {
            m_bytes = null;
        }
    }

    // Form fields for a POST, sent url-encoded.
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }

        public Dictionary<string, string> headers
        {
            get
            {
                Dictionary<string, string> h = new Dictionary<string, string>();
                h["Content-Type"] = "application/x-www-form-urlencoded";
                return h;
            }
        }

        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(string.Join("&", m_fields.Select(f => Uri.EscapeDataString(f.Key) + "=" + Uri.EscapeDataString(f.Value)))); }
        }
    }

    // Bundles fetched with WWW.LoadFromCacheOrDownload in this run count as cached, by their url
    // without its query and their version.
    public static class Caching
    {
        static readonly HashSet<string> s_cached = new HashSet<string>();

        public static bool ready { get { return true; } }

        internal static void Remember(string url, int version)
        {
            lock (s_cached) s_cached.Add(version + " " + url.Split('?')[0]);
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (s_cached) return s_cached.Contains(version + " " + url.Split('?')[0]);
        }

        public static bool CleanCache()
        {
            lock (s_cached) s_cached.Clear();
            return true;
        }
    }

    // A downloaded bundle; the art inside it can't be had, so each asset is a blank placeholder of
    // the type asked for, as Resources gives it.
    public class AssetBundle : Object
    {
        public Object Load(string name, Type type) { return Resources.Blank(this.name + "/" + name, name, type); }
        public Object[] LoadAll() { return new Object[0]; }
        public void Unload(bool unloadAllLoadedObjects) { m_destroyed = true; }
    }
}
