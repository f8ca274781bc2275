// Stand-in for the BestHTTP plugin: one HTTP cookie (name and value, plus the host, path and expiry it was set with).
using System;
using System.Globalization;

namespace BestHTTP.Cookies
{
    public sealed class Cookie
    {
        private static readonly string[] dateFormats =
        {
            "r",
            "ddd, dd-MMM-yyyy HH:mm:ss 'GMT'",
            "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
            "dddd, dd-MMM-yy HH:mm:ss 'GMT'",
            "ddd MMM d HH:mm:ss yyyy"
        };

        public Cookie(string name, string value)
        {
            Name = name;
            Value = value;
            Path = "/";
        }

        public string Name { get; set; }

        public string Value { get; set; }

        // The host the cookie goes back to (and its subdomains); null means any host.
        internal string Domain { get; set; }

        internal string Path { get; set; }

        // In UTC; null for a cookie without an expiry.
        internal DateTime? Expires { get; set; }

        internal bool IsExpired
        {
            get { return Expires.HasValue && Expires.Value <= DateTime.UtcNow; }
        }

        internal bool SameKey(Cookie other)
        {
            return Name == other.Name
                && string.Equals(Domain, other.Domain, StringComparison.OrdinalIgnoreCase)
                && Path == other.Path;
        }

        internal bool Matches(Uri uri)
        {
            if (IsExpired)
            {
                return false;
            }
            if (Domain != null)
            {
                string host = uri.Host;
                bool hostMatches = string.Equals(host, Domain, StringComparison.OrdinalIgnoreCase)
                    || host.EndsWith("." + Domain, StringComparison.OrdinalIgnoreCase);
                if (!hostMatches)
                {
                    return false;
                }
            }
            string path = string.IsNullOrEmpty(uri.AbsolutePath) ? "/" : uri.AbsolutePath;
            return path.StartsWith(Path ?? "/", StringComparison.Ordinal);
        }

        // Reads one Set-Cookie header value; null when it has no name=value pair.
        internal static Cookie Parse(string header, Uri requestUri)
        {
            if (string.IsNullOrEmpty(header))
            {
                return null;
            }
            string[] parts = header.Split(';');
            int equals = parts[0].IndexOf('=');
            if (equals <= 0)
            {
                return null;
            }
            Cookie cookie = new Cookie(parts[0].Substring(0, equals).Trim(), parts[0].Substring(equals + 1).Trim());
            cookie.Domain = requestUri.Host;
            DateTime? expires = null;
            DateTime? maxAge = null;
            for (int i = 1; i < parts.Length; i++)
            {
                string part = parts[i].Trim();
                int eq = part.IndexOf('=');
                string key = (eq < 0 ? part : part.Substring(0, eq)).Trim().ToLowerInvariant();
                string value = eq < 0 ? string.Empty : part.Substring(eq + 1).Trim();
                // Only expires, max-age, domain and path are read, and a Secure or HttpOnly
                // attribute is dropped here, while BestHTTP's Cookie records both.
                switch (key)
                {
                    case "expires":
                        DateTime date;
                        if (DateTime.TryParseExact(value, dateFormats, CultureInfo.InvariantCulture,
                            DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal | DateTimeStyles.AllowWhiteSpaces, out date))
                        {
                            expires = date;
                        }
                        break;
                    case "max-age":
                        long seconds;
                        if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
                        {
                            maxAge = seconds <= 0 ? DateTime.MinValue : DateTime.UtcNow.AddSeconds(Math.Min(seconds, 100L * 365 * 24 * 3600));
                        }
                        break;
                    case "domain":
                        string domain = value.TrimStart('.');
                        string host = requestUri.Host;
                        if (domain.Length > 0
                            && (string.Equals(host, domain, StringComparison.OrdinalIgnoreCase)
                                || host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase)))
                        {
                            cookie.Domain = domain;
                        }
                        break;
                    case "path":
                        if (value.StartsWith("/", StringComparison.Ordinal))
                        {
                            cookie.Path = value;
                        }
                        break;
                }
            }
            cookie.Expires = maxAge ?? expires;
            return cookie;
        }

        public override string ToString()
        {
            return Name + "=" + Value;
        }
    }
}
