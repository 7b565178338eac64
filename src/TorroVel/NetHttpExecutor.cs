using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace TorroVel
{

    /// <summary>
    /// Posts a request with System.Net.Http. The call runs in the background; the returned
    /// response turns Done when it has finished.
    /// </summary>
    public class NetHttpExecutor : HttpExecutor
    {
        private static readonly HttpClient Client = new HttpClient();

        public HttpResponse Request(String url, byte[] body, Dictionary<string, string> headers)
        {
            HttpRequestMessage message = new HttpRequestMessage(HttpMethod.Post, url);
            message.Content = new ByteArrayContent(body);
            message.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            foreach (KeyValuePair<string, string> header in headers)
            {
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            NetHttpResponse response = new NetHttpResponse();
            Task.Run(() => response.Send(Client, message));
            return response;
        }
    }

    /// <summary>
    /// The outcome of one NetHttpExecutor call. Done is set last, so the other values are complete
    /// once it reads true.
    /// </summary>
    public class NetHttpResponse : HttpResponse
    {
        private volatile bool _done;

        public bool Done { get { return _done; } }
        public bool Error { get; private set; }
        public string ErrorMessage { get; private set; }
        public int Status { get; private set; }
        public byte[] Body { get; private set; }

        internal async Task Send(HttpClient client, HttpRequestMessage message)
        {
            try
            {
                using (HttpResponseMessage answer = await client.SendAsync(message))
                {
                    Status = (int) answer.StatusCode;
                    Body = await answer.Content.ReadAsByteArrayAsync();
                    Error = !answer.IsSuccessStatusCode;
                    ErrorMessage = answer.ReasonPhrase;
                }
            }
            catch (Exception exception)
            {
                // No answer at all, e.g. the connection was refused.
                Error = true;
                ErrorMessage = exception.GetBaseException().Message;
            }
            _done = true;
        }
    }

}
