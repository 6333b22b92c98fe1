// Stand-in for the Unity engine (UnityEngine.WWW): file:// URLs read the file at once, http(s)://
// URLs make a real HTTP GET in the background; LoadFromCacheOrDownload keeps the downloaded data by
// URL and version for the rest of the run (EngineHost.Reset empties the cache).
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private static readonly ConcurrentDictionary<(string, int), byte[]> s_cache = new ConcurrentDictionary<(string, int), byte[]>();

        private readonly (string, int)? m_cacheKey;
        private volatile bool m_done;
        private byte[] m_bytes = new byte[0];
        private string m_error;
        private long m_received, m_total = -1;
        private AssetBundle m_assetBundle;

        static WWW() { EngineHost.ResetHandlers += () => s_cache.Clear(); }

        public WWW(string url) : this(url, null) { }

        private WWW(string url, (string, int)? cacheKey)
        {
            this.url = url;
            m_cacheKey = cacheKey;
            if (cacheKey != null && s_cache.TryGetValue(cacheKey.Value, out var cached)) Finish(cached, null);
            else if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) ReadFile();
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) Task.Run(Download);
            else Finish(null, "Unsupported URL: " + url);
        }

        /// <summary>The data of that URL and version from the cache, or downloaded (and then kept) when it is not there.</summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url, (url, version)); }

        public string url { get; }
        public bool isDone { get { return m_done; } }
        public float progress { get { return m_done ? 1f : m_total > 0 ? (float)Interlocked.Read(ref m_received) / m_total : 0f; } }
        /// <summary>Null while loading and after a success; the reason after a failure.</summary>
        public string error { get { return m_done ? m_error : null; } }
        public string text { get { return m_done ? System.Text.Encoding.UTF8.GetString(m_bytes) : string.Empty; } }

        /// <summary>A new placeholder texture of the image's size (8 x 8 when the data is no image).</summary>
        public Texture2D texture
        {
            get
            {
                if (!m_done || m_error != null) return null;
                var result = new Texture2D(8, 8);
                result.LoadImage(m_bytes);
                return result;
            }
        }

        public AudioClip audioClip
        {
            get { return !m_done || m_error != null ? null : AudioClip.FromBytes(Path.GetFileNameWithoutExtension(new Uri(url).LocalPath), m_bytes); }
        }

        /// <summary>The bundle (a zip archive) the data holds; null, with an error logged, when it is none.</summary>
        public AssetBundle assetBundle
        {
            get
            {
                if (!m_done || m_error != null) return null;
                if (m_assetBundle == null) m_assetBundle = AssetBundle.FromZip(Path.GetFileName(new Uri(url).LocalPath), m_bytes);
                return m_assetBundle;
            }
        }

        /// <summary>Lets go of the data; what was already made from it stays.</summary>
        public void Dispose() { m_bytes = new byte[0]; }

        private void ReadFile()
        {
            string path = new Uri(url).LocalPath;
            try { Finish(File.ReadAllBytes(path), null); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { Finish(null, "Couldn't open file " + path); }
        }

        private async Task Download()
        {
            byte[] data = null;
            string error = null;
            try
            {
                using (var response = await s_client.GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
                {
                    if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    else
                    {
                        m_total = response.Content.Headers.ContentLength ?? -1;
                        using (var stream = await response.Content.ReadAsStreamAsync())
                        using (var memory = new MemoryStream())
                        {
                            var buffer = new byte[8192];
                            int read;
                            while ((read = await stream.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                memory.Write(buffer, 0, read);
                                Interlocked.Add(ref m_received, read);
                            }
                            data = memory.ToArray();
                        }
                    }
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is IOException)
            {
                error = e.Message;
            }
            Finish(data, error);
        }

        private void Finish(byte[] data, string error)
        {
            m_bytes = data ?? new byte[0];
            m_error = error;
            if (error == null && m_cacheKey != null) s_cache[m_cacheKey.Value] = m_bytes;
            m_done = true;
        }
    }
}
