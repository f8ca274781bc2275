// Stand-in for UnityEngine.WWW (engine stand-in; no Unity here): http(s) fetched through System.Net.Http and file:// read before the constructor returns, so game time never outruns the answer; yield it to wait.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    // LoadFromCacheOrDownload fetches nothing: its bundle is an AssetBundle named after the URL's file.
    [Obsolete("Use UnityWebRequest, a fully featured replacement which is more efficient and has additional features")]
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly string urlValue;
        byte[] bytesValue;
        string errorValue;
        volatile bool done;
        AssetBundle bundle;

        public WWW(string url)
        {
            urlValue = url;
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile();
            }
            else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(Fetch).Wait();
            }
            else
            {
                Finish(null, "<url> malformed");
            }
        }

        WWW(string url, byte[] bytes)
        {
            urlValue = url;
            Finish(bytes, null);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // version is ignored and nothing is cached. Unity keeps a downloaded bundle in its
            // cache under that version.
            return new WWW(url, new byte[0]);
        }

        void ReadFile()
        {
            string path = Uri.UnescapeDataString(urlValue.Substring("file://".Length));
            while (path.StartsWith("//"))
            {
                path = path.Substring(1);
            }
            if (File.Exists(path))
            {
                Finish(File.ReadAllBytes(path), null);
            }
            else
            {
                Finish(null, "Couldn't open file " + path);
            }
        }

        async Task Fetch()
        {
            try
            {
                using (HttpResponseMessage response = await client.GetAsync(urlValue))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    Finish(body, response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message);
            }
        }

        void Finish(byte[] bytes, string error)
        {
            bytesValue = bytes ?? new byte[0];
            errorValue = error;
            done = true;
        }

        public override bool keepWaiting
        {
            get { return !done; }
        }

        public bool isDone
        {
            get { return done; }
        }

        public float progress
        {
            get { return done ? 1f : 0f; }
        }

        // Null until done, or when it failed.
        public string error
        {
            get { return done ? errorValue : null; }
        }

        public byte[] bytes
        {
            get { return done ? bytesValue : new byte[0]; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        // Once done without error, an AssetBundle named after the URL's file.
        public AssetBundle assetBundle
        {
            get
            {
                if (!done || errorValue != null)
                {
                    return null;
                }
                if (bundle == null)
                {
                    // The downloaded bytes are never read, so any successful answer gives a
                    // bundle. Unity builds the bundle from the downloaded data.
                    string file = urlValue.Split('?')[0];
                    bundle = new AssetBundle(file.Substring(file.LastIndexOf('/') + 1));
                }
                return bundle;
            }
        }

        // Nothing is held open.
        public void Dispose()
        {
        }
    }
}
