// Stand-in for the BestHTTP plugin: the cookie store shared by all requests, kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

namespace BestHTTP.Cookies
{
    public static class CookieJar
    {
        private const string FileName = "Library";

        private static readonly object sync = new object();
        private static readonly List<Cookie> cookies = new List<Cookie>();
        private static string folder;
        private static bool loaded;

        // Picks the jar's folder: <persistentDataPath>/Cookies.
        public static void SetupFolder()
        {
            lock (sync)
            {
                folder = Path.Combine(Application.persistentDataPath, "Cookies");
            }
        }

        // Reads the jar's file once; cookies already received in this run keep their newer values.
        public static void Load()
        {
            lock (sync)
            {
                EnsureLoaded();
            }
        }

        // A copy of every cookie in the jar that has not expired.
        public static List<Cookie> GetAll()
        {
            lock (sync)
            {
                EnsureLoaded();
                cookies.RemoveAll(c => c.IsExpired);
                return new List<Cookie>(cookies);
            }
        }

        // Writes the jar (cookies that have not expired) to its file.
        public static void Persist()
        {
            lock (sync)
            {
                EnsureLoaded();
                cookies.RemoveAll(c => c.IsExpired);
                StringBuilder text = new StringBuilder();
                foreach (Cookie cookie in cookies)
                {
                    text.Append(Escape(cookie.Name)).Append('\t')
                        .Append(Escape(cookie.Value)).Append('\t')
                        .Append(Escape(cookie.Domain ?? string.Empty)).Append('\t')
                        .Append(Escape(cookie.Path ?? "/")).Append('\t')
                        .Append(cookie.Expires.HasValue ? cookie.Expires.Value.Ticks.ToString(CultureInfo.InvariantCulture) : "0")
                        .Append('\n');
                }
                Directory.CreateDirectory(GetFolder());
                string path = Path.Combine(GetFolder(), FileName);
                string temp = path + ".tmp";
                // The jar is saved here as UTF-8 text, one line per cookie with five
                // tab-separated, percent-escaped fields: name, value, domain, path, and expiry
                // ticks, where 0 means no expiry. It is written to a temporary file and then moved
                // over the Library file. BestHTTP writes that file in a binary format instead, so
                // a file saved by one cannot be read back by the other.
                File.WriteAllText(temp, text.ToString(), new UTF8Encoding(false));
                File.Move(temp, path, true);
            }
        }

        // The cookies to send to this address.
        internal static List<Cookie> GetFor(Uri uri)
        {
            lock (sync)
            {
                EnsureLoaded();
                return cookies.FindAll(c => c.Matches(uri));
            }
        }

        // Keeps a response's cookies (an expired one removes its namesake) and writes the jar.
        internal static void Store(List<Cookie> received)
        {
            lock (sync)
            {
                EnsureLoaded();
                foreach (Cookie cookie in received)
                {
                    cookies.RemoveAll(c => c.SameKey(cookie));
                    if (!cookie.IsExpired)
                    {
                        cookies.Add(cookie);
                    }
                }
                Persist();
            }
        }

        private static string GetFolder()
        {
            if (folder == null)
            {
                folder = Path.Combine(Application.persistentDataPath, "Cookies");
            }
            return folder;
        }

        private static void EnsureLoaded()
        {
            if (loaded)
            {
                return;
            }
            loaded = true;
            string path = Path.Combine(GetFolder(), FileName);
            if (!File.Exists(path))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 5)
                {
                    continue;
                }
                Cookie cookie = new Cookie(Unescape(parts[0]), Unescape(parts[1]));
                string domain = Unescape(parts[2]);
                cookie.Domain = domain.Length == 0 ? null : domain;
                cookie.Path = Unescape(parts[3]);
                long ticks;
                if (long.TryParse(parts[4], NumberStyles.Integer, CultureInfo.InvariantCulture, out ticks) && ticks > 0)
                {
                    cookie.Expires = new DateTime(ticks, DateTimeKind.Utc);
                }
                if (cookie.IsExpired || cookies.Exists(c => c.SameKey(cookie)))
                {
                    continue;
                }
                cookies.Add(cookie);
            }
        }

        private static string Escape(string text)
        {
            return Uri.EscapeDataString(text ?? string.Empty);
        }

        private static string Unescape(string text)
        {
            return Uri.UnescapeDataString(text);
        }
    }
}
