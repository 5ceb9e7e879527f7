// Replacement for the CUDLR remote console: one HTTP request being answered.
using System.Net;
using System.Text;

namespace CUDLR
{
    public class RequestContext
    {
        public readonly HttpListenerRequest Request;
        public readonly HttpListenerResponse Response;

        public RequestContext(HttpListenerContext context)
        {
            Request = context.Request;
            Response = context.Response;
        }
    }

    public static class ResponseExtensions
    {
        /// <summary>Sends the text as the body (UTF-8) with the given content type.</summary>
        public static void WriteString(this HttpListenerResponse response, string text, string contentType)
        {
            byte[] body = Encoding.UTF8.GetBytes(text ?? string.Empty);
            response.ContentType = contentType + "; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }
    }
}
