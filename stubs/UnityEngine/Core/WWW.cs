// Stand-in for Unity's WWW, WWWForm, AssetBundle and Caching: WWW is a real HTTP request (System.Net.Http) that completes by itself; no bundles exist.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        private readonly MultipartFormDataContent m_content = new MultipartFormDataContent();

        public void AddBinaryData(string fieldName, byte[] contents, string fileName)
        {
            m_content.Add(new ByteArrayContent(contents ?? new byte[0]), fieldName, fileName);
        }
    }

    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private readonly Task m_task;
        private byte[] m_bytes = new byte[0];
        private string m_error;
        private Dictionary<string, string> m_headers = new Dictionary<string, string>();
        private Texture2D m_texture;

        public WWW(string url) : this(url, null, null, true) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
            : this(url, postData == null ? null : new ByteArrayContent(postData), headers, true)
        {
        }

        private WWW(string url, HttpContent content, Dictionary<string, string> headers, bool send)
        {
            this.url = url;
            m_task = Send(url, content, headers);
        }

        public string url { get; private set; }

        public bool isDone { get { return m_task.IsCompleted; } }

        public override bool keepWaiting { get { return !isDone; } }

        public string error { get { return isDone ? m_error : null; } }

        public byte[] bytes { get { return isDone ? m_bytes : new byte[0]; } }

        public int bytesDownloaded { get { return isDone ? m_bytes.Length : 0; } }

        public string text
        {
            get
            {
                if (!isDone)
                    return string.Empty;
                int skip = m_bytes.Length >= 3 && m_bytes[0] == 0xEF && m_bytes[1] == 0xBB && m_bytes[2] == 0xBF ? 3 : 0;
                return System.Text.Encoding.UTF8.GetString(m_bytes, skip, m_bytes.Length - skip);
            }
        }

        /// <summary>Keys in upper case, with the status line under "STATUS" (as Unity's WWW gives them).</summary>
        public Dictionary<string, string> responseHeaders { get { return isDone ? m_headers : new Dictionary<string, string>(); } }

        /// <summary>A texture of the downloaded image's size (PNG header read; nothing is decoded or drawn).</summary>
        public Texture2D texture
        {
            get
            {
                if (m_texture == null)
                {
                    // Data that is not PNG, JPG included, gives an 8x8 texture here, while Unity
                    // decodes both PNG and JPG.
                    int width = 8, height = 8;
                    var b = bytes;
                    if (b.Length >= 24 && b[0] == 0x89 && b[1] == 0x50 && b[2] == 0x4E && b[3] == 0x47)
                    {
                        width = (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19];
                        height = (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23];
                    }
                    m_texture = new Texture2D(width, height, TextureFormat.ARGB32, false);
                }
                return m_texture;
            }
        }

        /// <summary>No bundles are built for this stand-in: always null.</summary>
        public AssetBundle assetBundle { get { return null; } }

        /// <summary>
        /// Version and crc are ignored and nothing is stored, so every call downloads again, while
        /// Unity keeps the bundle in its cache.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        /// <summary>
        /// Does nothing here, so a running request goes on to the end, while Unity's Dispose aborts
        /// the download and frees its data.
        /// </summary>
        public void Dispose() { }

        private async Task Send(string url, HttpContent content, Dictionary<string, string> headers)
        {
            try
            {
                var target = url.Contains("://") ? url : "http://" + url;
                if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    m_bytes = await File.ReadAllBytesAsync(new Uri(target).LocalPath).ConfigureAwait(false);
                    return;
                }
                var request = new HttpRequestMessage(content == null ? HttpMethod.Get : HttpMethod.Post, target) { Content = content };
                if (headers != null)
                {
                    foreach (var pair in headers)
                    {
                        if (!request.Headers.TryAddWithoutValidation(pair.Key, pair.Value) && content != null)
                        {
                            content.Headers.Remove(pair.Key);
                            content.Headers.TryAddWithoutValidation(pair.Key, pair.Value);
                        }
                    }
                }
                using (var response = await s_client.SendAsync(request).ConfigureAwait(false))
                {
                    var received = new Dictionary<string, string>();
                    received["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var header in response.Headers)
                        received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    foreach (var header in response.Content.Headers)
                        received[header.Key.ToUpperInvariant()] = string.Join(", ", header.Value);
                    var body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    m_headers = received;
                    m_bytes = body;
                    if (!response.IsSuccessStatusCode)
                        m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e is TaskCanceledException ? "Request timeout" : e.GetBaseException().Message;
            }
        }
    }

    public class AssetBundle : Object
    {
        public Object[] LoadAllAssets() { return new Object[0]; }

        public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(); }

        public void Unload(bool unloadAllLoadedObjects) { }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal AssetBundleRequest()
        {
            isDone = true;
            progress = 1f;
        }

        public Object asset { get { return null; } }
    }

    /// <summary>
    /// Fixed answers: nothing is cached, so IsVersionCached is always false and CleanCache deletes
    /// nothing, while Unity reports on and clears the bundle cache on disk.
    /// </summary>
    public static class Caching
    {
        public static bool ready { get { return true; } }

        public static long spaceOccupied { get { return 0; } }

        public static bool IsVersionCached(string url, int version) { return false; }

        public static bool CleanCache() { return true; }
    }
}
