// Stand-in for the BestHTTP plugin: the server's answer to a request.
using System.Collections.Generic;
using System.Text;
using BestHTTP.Cookies;

namespace BestHTTP
{
    public sealed class HTTPResponse
    {
        private string dataAsText;

        internal HTTPResponse(int statusCode, byte[] data, List<Cookie> cookies)
        {
            StatusCode = statusCode;
            Data = data ?? new byte[0];
            Cookies = cookies ?? new List<Cookie>();
        }

        public int StatusCode { get; private set; }

        // True for a 2xx status.
        public bool IsSuccess
        {
            get { return StatusCode >= 200 && StatusCode < 300; }
        }

        public byte[] Data { get; private set; }

        // The body read as UTF-8.
        public string DataAsText
        {
            get
            {
                if (dataAsText == null)
                {
                    dataAsText = Encoding.UTF8.GetString(Data);
                }
                return dataAsText;
            }
        }

        // The cookies the answer set (Set-Cookie), empty when it set none.
        public List<Cookie> Cookies { get; private set; }

        // The game logs the response object itself.
        public override string ToString()
        {
            return string.Format("HTTPResponse {0} ({1} bytes)", StatusCode, Data.Length);
        }
    }
}
