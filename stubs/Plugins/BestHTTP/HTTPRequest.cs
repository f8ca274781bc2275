// Stand-in for the BestHTTP plugin: one HTTP request, sent for real through System.Net.Http, answered on the main thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Cookies;
using UnityEngine;

namespace BestHTTP
{
    // Called once, on the main thread, when the request has ended; response is null unless the server answered.
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public sealed class HTTPRequest
    {
        private readonly Uri uri;
        private readonly HTTPMethods methodType;
        private readonly OnRequestFinishedDelegate callback;
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            if (uri == null)
            {
                throw new ArgumentNullException("uri");
            }
            this.uri = uri;
            this.methodType = methodType;
            this.callback = callback;
            State = HTTPRequestStates.Initial;
            IsCookiesEnabled = true;
            Cookies = new List<Cookie>();
        }

        public HTTPRequestStates State { get; private set; }

        // What went wrong when State is Error, ConnectionTimedOut or TimedOut; null otherwise.
        public Exception Exception { get; private set; }

        // When true, the jar's cookies for this host go with the request and the answer's cookies go into the jar.
        public bool IsCookiesEnabled { get; set; }

        // Cookies of this request alone, sent with it whether or not the jar is used.
        public List<Cookie> Cookies { get; set; }

        // A form field, posted as application/x-www-form-urlencoded.
        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public HTTPRequest Send()
        {
            if (State != HTTPRequestStates.Initial)
            {
                throw new InvalidOperationException("This HTTPRequest has already been sent.");
            }
            HttpRequestMessage message = BuildMessage();
            HttpClient client = HTTPManager.GetClient();
            TimeSpan requestTimeout = HTTPManager.RequestTimeout;
            // Here the state goes straight from Initial to Processing, and no path ends in
            // Aborted. The BestHTTP plugin, unlike this stub, marks a sent request Queued until a
            // connection takes it, and its Abort ends a request as Aborted.
            State = HTTPRequestStates.Processing;
            PlayerLoop.BeginOutside();
            Task.Run(() => RunAsync(client, message, requestTimeout));
            return this;
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(ToHttpMethod(methodType), uri);
            if (fields.Count > 0 && methodType != HTTPMethods.Get && methodType != HTTPMethods.Head)
            {
                message.Content = new FormUrlEncodedContent(fields);
            }

            List<Cookie> sent = new List<Cookie>();
            if (IsCookiesEnabled)
            {
                sent.AddRange(CookieJar.GetFor(uri));
            }
            if (Cookies != null)
            {
                foreach (Cookie own in Cookies)
                {
                    if (own == null)
                    {
                        continue;
                    }
                    sent.RemoveAll(c => c.Name == own.Name);
                    sent.Add(own);
                }
            }
            if (sent.Count > 0)
            {
                StringBuilder header = new StringBuilder();
                foreach (Cookie cookie in sent)
                {
                    if (header.Length > 0)
                    {
                        header.Append("; ");
                    }
                    header.Append(cookie.Name).Append('=').Append(cookie.Value);
                }
                message.Headers.TryAddWithoutValidation("Cookie", header.ToString());
            }
            return message;
        }

        private async Task RunAsync(HttpClient client, HttpRequestMessage message, TimeSpan requestTimeout)
        {
            HTTPResponse response = null;
            Exception error = null;
            HTTPRequestStates endState;
            using (CancellationTokenSource timer = new CancellationTokenSource())
            {
                if (requestTimeout > TimeSpan.Zero)
                {
                    timer.CancelAfter(requestTimeout);
                }
                try
                {
                    using (message)
                    using (HttpResponseMessage answer = await client.SendAsync(message, HttpCompletionOption.ResponseContentRead, timer.Token).ConfigureAwait(false))
                    {
                        byte[] data = await answer.Content.ReadAsByteArrayAsync(timer.Token).ConfigureAwait(false);
                        List<Cookie> cookies = new List<Cookie>();
                        IEnumerable<string> setCookies;
                        if (answer.Headers.TryGetValues("Set-Cookie", out setCookies))
                        {
                            foreach (string line in setCookies)
                            {
                                Cookie cookie = Cookie.Parse(line, uri);
                                if (cookie != null)
                                {
                                    cookies.Add(cookie);
                                }
                            }
                        }
                        response = new HTTPResponse((int)answer.StatusCode, data, cookies);
                        endState = HTTPRequestStates.Finished;
                    }
                }
                catch (Exception e)
                {
                    ConnectTimeoutException connectTimeout = FindConnectTimeout(e);
                    if (connectTimeout != null)
                    {
                        endState = HTTPRequestStates.ConnectionTimedOut;
                        error = connectTimeout;
                    }
                    else if (e is OperationCanceledException && timer.IsCancellationRequested)
                    {
                        endState = HTTPRequestStates.TimedOut;
                        error = new TimeoutException(string.Format("The request to {0} did not finish within {1} s.", uri, requestTimeout.TotalSeconds), e);
                    }
                    else
                    {
                        endState = HTTPRequestStates.Error;
                        error = e;
                    }
                }
            }
            PlayerLoop.Post(() => Finish(endState, response, error));
            PlayerLoop.EndOutside();
        }

        // Runs on the main thread.
        private void Finish(HTTPRequestStates endState, HTTPResponse response, Exception error)
        {
            State = endState;
            Exception = error;
            if (response != null && IsCookiesEnabled && response.Cookies.Count > 0)
            {
                CookieJar.Store(response.Cookies);
            }
            if (callback != null)
            {
                callback(this, response);
            }
        }

        private static ConnectTimeoutException FindConnectTimeout(Exception e)
        {
            for (Exception inner = e; inner != null; inner = inner.InnerException)
            {
                ConnectTimeoutException found = inner as ConnectTimeoutException;
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        private static HttpMethod ToHttpMethod(HTTPMethods method)
        {
            switch (method)
            {
                case HTTPMethods.Get:
                    return HttpMethod.Get;
                case HTTPMethods.Head:
                    return HttpMethod.Head;
                case HTTPMethods.Post:
                    return HttpMethod.Post;
                case HTTPMethods.Put:
                    return HttpMethod.Put;
                case HTTPMethods.Delete:
                    return HttpMethod.Delete;
                case HTTPMethods.Patch:
                    return HttpMethod.Patch;
                default:
                    throw new ArgumentOutOfRangeException("method");
            }
        }
    }
}
