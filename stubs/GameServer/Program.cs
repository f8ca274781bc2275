// Stand-in for the Blast Breaker game server (no real server here): the HTTP loop. It listens on 127.0.0.1 only,
// reads the form fields the game's NetworkManager posts (application/x-www-form-urlencoded, plus any query string),
// hands each path to its area and logs one line per request. Stops on Ctrl+C, SIGTERM, stdin closing or --seconds.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace GameServer
{
    // One request as the areas see it: its form fields and cookies.
    public sealed class Request
    {
        public NameValueCollection Fields = new NameValueCollection();
        public Dictionary<string, string> Cookies = new Dictionary<string, string>();

        public string Get(string name)
        {
            return Fields[name] ?? string.Empty;
        }

        public int GetInt(string name, int fallback)
        {
            int value;
            return int.TryParse(Get(name).Trim(), out value) ? value : fallback;
        }

        public string Mode { get { return Get("mode"); } }
        public string Device { get { return Get("device"); } }
    }

    // One answer: status, JSON body (or raw bytes), an optional cookie, and a short note for the log line.
    public sealed class Reply
    {
        public static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public int Status = 200;
        public byte[] Body = new byte[0];
        public string ContentType = "application/json; charset=utf-8";
        public string SetCookie;
        public string Note = string.Empty;

        public static Reply Of(JsonObject body, string note)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(body.ToJsonString(Json)), Note = note };
        }

        // A plain-text body (the answers the client splits or converts itself).
        public static Reply Text(string body, string note)
        {
            return new Reply { Body = Encoding.UTF8.GetBytes(body), ContentType = "text/plain; charset=utf-8", Note = note };
        }

        public static Reply Error(int status, string error)
        {
            return new Reply { Status = status, Body = Encoding.UTF8.GetBytes(new JsonObject { ["error"] = error }.ToJsonString(Json)), Note = error };
        }
    }

    public static class Program
    {
        const long MaxBody = 8 * 1024 * 1024;
        static readonly TimeSpan ReadLimit = TimeSpan.FromSeconds(10);
        static readonly SemaphoreSlim slots = new SemaphoreSlim(16);
        static readonly object logLock = new object();
        static Store store;
        static int version;

        public static int Main(string[] args)
        {
            int port = Env("BB_SERVER_PORT", 5055);
            version = Env("BB_SERVER_VERSION", 6); // 6: Config.SystemConfig.compareVersion, what NetworkManager.recCheckVersion compares with
            int seconds = 0;
            bool watchStdin = true;
            List<string> seeds = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--port": port = ParseInt(args[i], next); i++; break;
                    case "--version": version = ParseInt(args[i], next); i++; break;
                    case "--seconds": seconds = ParseInt(args[i], next); i++; break;
                    case "--accounts": seeds.Add(next ?? Fail<string>("--accounts needs a path")); i++; break;
                    case "--no-stdin": watchStdin = false; break;
                    default:
                        Console.Error.WriteLine("usage: GameServer [--port N] [--version V] [--seconds N] [--accounts FILE|DIR]... [--no-stdin]");
                        return 2;
                }
            }

            store = new Store();
            foreach (string seed in seeds)
            {
                Log("seeded " + store.LoadAccounts(seed) + " account(s) from " + seed);
            }

            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                listener.Start();
            }
            catch (Exception e) when (e is HttpListenerException || e is System.Net.Sockets.SocketException)
            {
                Console.Error.WriteLine("GameServer: cannot listen on 127.0.0.1:" + port + ": " + e.Message);
                return 1;
            }

            string reason = "stopped";
            CancellationTokenSource stop = new CancellationTokenSource();
            Action<string> requestStop = r => { lock (stop) { if (!stop.IsCancellationRequested) { reason = r; stop.Cancel(); } } };
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; requestStop("Ctrl+C"); };
            using PosixSignalRegistration sigterm = PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; requestStop("SIGTERM"); });
            if (seconds > 0)
            {
                Task.Delay(TimeSpan.FromSeconds(seconds)).ContinueWith(t => requestStop("--seconds " + seconds + " reached"));
            }
            watchStdin = watchStdin && Console.IsInputRedirected && !StdinIsDevNull(); // a terminal: Ctrl+C stops it
            if (watchStdin)
            {
                new Thread(() => { try { while (Console.In.ReadLine() != null) { } } catch (IOException) { } requestStop("stdin closed"); }) { IsBackground = true }.Start();
            }
            stop.Token.Register(() => { try { listener.Stop(); } catch (ObjectDisposedException) { } });

            Log("listening on http://127.0.0.1:" + port + "/ version " + version + (watchStdin ? ", stops when stdin closes" : string.Empty));
            List<Task> running = new List<Task>();
            while (!stop.IsCancellationRequested)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (stop.IsCancellationRequested)
                {
                    break;
                }
                catch (HttpListenerException e)
                {
                    Log("listener: " + e.Message);
                    continue;
                }
                running.RemoveAll(t => t.IsCompleted);
                if (!slots.Wait(0))
                {
                    Write(context, Reply.Error(503, "busy"));
                    continue;
                }
                running.Add(Task.Run(async () => { try { await Serve(context); } finally { slots.Release(); } }));
            }
            Task.WaitAll(running.ToArray(), TimeSpan.FromSeconds(2));
            listener.Close();
            Log("stopped: " + reason);
            return 0;
        }

        static async Task Serve(HttpListenerContext context)
        {
            HttpListenerRequest http = context.Request;
            string path = "/" + http.Url.AbsolutePath.TrimStart('/');
            Request request = new Request();
            Reply reply;
            try
            {
                request.Fields.Add(HttpUtility.ParseQueryString(http.Url.Query));
                Task<byte[]> read = ReadBody(http);
                if (await Task.WhenAny(read, Task.Delay(ReadLimit)) != read)
                {
                    context.Response.KeepAlive = false;
                    Write(context, Reply.Error(408, "body not read within " + ReadLimit.TotalSeconds + " s"));
                    Log(http.HttpMethod + " " + path + " -> 408 body not read within " + ReadLimit.TotalSeconds + " s");
                    return;
                }
                byte[] body = await read;
                if (body.Length > 0)
                {
                    request.Fields.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body)));
                }
                foreach (string part in (http.Headers["Cookie"] ?? string.Empty).Split(';'))
                {
                    int eq = part.IndexOf('=');
                    if (eq > 0)
                    {
                        request.Cookies[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
                    }
                }
                reply = Route(path, request);
            }
            catch (InvalidDataException e)
            {
                reply = Reply.Error(413, e.Message);
            }
            catch (Exception e)
            {
                reply = Reply.Error(500, e.GetType().Name + ": " + e.Message);
            }
            Write(context, reply);
            string mode = request.Mode.Length > 0 ? " mode=" + request.Mode : string.Empty;
            Log(http.HttpMethod + " " + path + mode + " -> " + reply.Status + " " + reply.Note + " (" + reply.Body.Length + " bytes)");
        }

        static Reply Route(string path, Request request)
        {
            if (path.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase))
            {
                // Asset bundles: an empty file; the AssetBundle stand-in gives blank placeholders for what it holds.
                return new Reply { ContentType = "application/octet-stream", Note = "empty bundle" };
            }
            lock (store)
            {
                switch (path)
                {
                    case "/Check":
                        if (request.Mode != "version") return Reply.Error(400, "unknown mode '" + request.Mode + "'");
                        return Reply.Of(new JsonObject { ["ver"] = version }, "ver " + version);
                    case "/Authentication": return Authentication.Handle(store, request);
                    case "/Lobby": return Lobby.Units(store, request);
                    case "/AccountManager": return Lobby.AccountManager(store, request);
                    case "/Rank": return Rank.Handle(store, request);
                    case "/ShopManager": return Shop.Handle(store, request);
                    case "/MailManager":
                    case "/FriendManager":
                    case "/GuildManager": return Social.Handle(store, path, request);
                    case "/QuestManager": return Quest.Handle(store, request);
                    case "/Battle": return Battle.Handle(store, request);
                    default: return Reply.Error(404, "no such path");
                }
            }
        }

        static async Task<byte[]> ReadBody(HttpListenerRequest http)
        {
            if (!http.HasEntityBody)
            {
                return new byte[0];
            }
            if (http.ContentLength64 > MaxBody)
            {
                throw new InvalidDataException("body larger than " + MaxBody + " bytes");
            }
            MemoryStream data = new MemoryStream();
            byte[] buffer = new byte[16384];
            int n;
            while ((n = await http.InputStream.ReadAsync(buffer, 0, buffer.Length)) > 0)
            {
                data.Write(buffer, 0, n);
                if (data.Length > MaxBody)
                {
                    throw new InvalidDataException("body larger than " + MaxBody + " bytes");
                }
            }
            return data.ToArray();
        }

        static void Write(HttpListenerContext context, Reply reply)
        {
            try
            {
                HttpListenerResponse response = context.Response;
                response.StatusCode = reply.Status;
                response.ContentType = reply.ContentType;
                if (reply.SetCookie != null)
                {
                    response.Headers.Add("Set-Cookie", reply.SetCookie);
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is ObjectDisposedException)
            {
                Log("client went away: " + e.Message);
            }
        }

        public static void Log(string line)
        {
            lock (logLock)
            {
                Console.WriteLine("[GameServer " + DateTime.Now.ToString("HH:mm:ss.fff") + "] " + line);
            }
        }

        static bool StdinIsDevNull()
        {
            try
            {
                return new FileInfo("/proc/self/fd/0").LinkTarget == "/dev/null";
            }
            catch (Exception)
            {
                return false;
            }
        }

        static int Env(string name, int fallback)
        {
            string text = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(text) ? fallback : ParseInt(name, text);
        }

        static int ParseInt(string name, string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : Fail<int>(name + " needs a whole number, not '" + text + "'");
        }

        static T Fail<T>(string message)
        {
            Console.Error.WriteLine("GameServer: " + message);
            Environment.Exit(2);
            return default(T);
        }
    }
}
