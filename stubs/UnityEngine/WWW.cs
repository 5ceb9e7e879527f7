// Stand-in for the Unity engine: WWW and WWWForm, synchronous HTTP GET and POST.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    /// The request has finished when the constructor returns; yielding it resumes the next frame.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new SocketsHttpHandler { UseProxy = false })
        {
            Timeout = TimeSpan.FromSeconds(10)
        };

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData) : this(url, postData, null)
        {
        }

        /// POST when postData is given (as a form unless a header names another Content-Type), else GET.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            bytes = new byte[0];
            try
            {
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, Rewrite(url));
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> header in headers)
                    {
                        if (request.Content != null && header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content.Headers.Remove(header.Key);
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                        else
                        {
                            request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                }
                using (HttpResponseMessage response = s_Client.Send(request))
                {
                    var body = new MemoryStream();
                    response.Content.ReadAsStream().CopyTo(body);
                    bytes = body.ToArray();
                    int status = (int)response.StatusCode;
                    error = status >= 200 && status < 300 ? null : status + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            text = Encoding.UTF8.GetString(bytes);
        }

        public string url { get; private set; }
        /// The body, also for error statuses.
        public string text { get; private set; }
        public byte[] bytes { get; private set; }
        /// Null on a 2xx status, else e.g. "404 Not Found" or why the request failed.
        public string error { get; private set; }
        public bool isDone { get { return true; } }
        public override bool keepWaiting { get { return false; } }

        /// Drops the body; the request itself ended in the constructor.
        public void Dispose()
        {
            bytes = new byte[0];
            text = string.Empty;
        }

        /// The first UNITY_HOSTS entry ("from=to,from=to") whose prefix the URL starts with swaps it.
        static string Rewrite(string url)
        {
            string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS");
            foreach (string entry in (hosts ?? string.Empty).Split(','))
            {
                int equals = entry.IndexOf('=');
                string from = equals > 0 ? entry.Substring(0, equals).Trim() : string.Empty;
                if (from.Length > 0 && url.StartsWith(from, StringComparison.Ordinal))
                {
                    return entry.Substring(equals + 1).Trim() + url.Substring(from.Length);
                }
            }
            return url;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        /// The fields url-encoded ("a=1&b=x+y") in UTF-8.
        public byte[] data
        {
            get
            {
                var fields = m_Fields.ConvertAll(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value));
                return Encoding.UTF8.GetBytes(string.Join("&", fields));
            }
        }
    }
}
