// Stand-in for the BestHTTP plugin: the global settings (timeouts) and the shared System.Net.Http client behind every request.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly object clientLock = new object();
        private static HttpClient client;
        private static TimeSpan clientConnectTimeout;

        // How long opening the connection may take before the request ends as ConnectionTimedOut.
        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

        // How long the whole request (connect, send, answer) may take before it ends as TimedOut.
        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);

        // One client per connect timeout; a changed timeout gets a new client, requests in flight keep the old one.
        internal static HttpClient GetClient()
        {
            lock (clientLock)
            {
                TimeSpan connectTimeout = ConnectTimeout;
                if (client == null || clientConnectTimeout != connectTimeout)
                {
                    SocketsHttpHandler handler = new SocketsHttpHandler();
                    handler.UseCookies = false;
                    handler.AllowAutoRedirect = true;
                    handler.ConnectCallback = (context, token) => ConnectAsync(context, token, connectTimeout);
                    client = new HttpClient(handler);
                    client.Timeout = Timeout.InfiniteTimeSpan;
                    clientConnectTimeout = connectTimeout;
                }
                return client;
            }
        }

        private static async ValueTask<Stream> ConnectAsync(SocketsHttpConnectionContext context, CancellationToken token, TimeSpan timeout)
        {
            Socket socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            socket.NoDelay = true;
            using (CancellationTokenSource timer = CancellationTokenSource.CreateLinkedTokenSource(token))
            {
                if (timeout > TimeSpan.Zero)
                {
                    timer.CancelAfter(timeout);
                }
                try
                {
                    await socket.ConnectAsync(context.DnsEndPoint, timer.Token).ConfigureAwait(false);
                    return new NetworkStream(socket, true);
                }
                catch (OperationCanceledException) when (!token.IsCancellationRequested)
                {
                    socket.Dispose();
                    throw new ConnectTimeoutException(context.DnsEndPoint.Host, context.DnsEndPoint.Port, timeout);
                }
                catch
                {
                    socket.Dispose();
                    throw;
                }
            }
        }
    }

    // Raised inside the connect step when HTTPManager.ConnectTimeout runs out.
    internal sealed class ConnectTimeoutException : TimeoutException
    {
        public ConnectTimeoutException(string host, int port, TimeSpan timeout)
            : base(string.Format("Could not connect to {0}:{1} within {2} s.", host, port, timeout.TotalSeconds))
        {
        }
    }
}
