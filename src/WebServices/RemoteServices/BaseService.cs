using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace GalsaNia.Core.WebServices.RemoteServices
{
    /// <summary>
    /// A web service at the base address the caller sets, such as http://127.0.0.1:8080/.
    /// </summary>
    public class BaseService
    {
        private static readonly HttpClient _client = new HttpClient();

        public readonly string BaseUrl;

        public BaseService(string baseUrl)
        {
            BaseUrl = baseUrl;
        }

        public string BuildUrl(string url)
        {
            return BaseUrl + url;
        }

        /// <summary>
        /// POSTs the message with its content type and headers. The task gives the reply text, and
        /// fails when the service cannot be reached or answers with a status that is not success.
        /// </summary>
        public Task<string> Send(WebMessage message)
        {
            var request = new HttpRequestMessage(HttpMethod.Post, message.url);
            request.Content = new StringContent(message.postData);
            request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(message.contentType);
            foreach (var header in message.headers)
                request.Headers.Add(header.Key, header.Value);
            return _client.SendAsync(request)
                .ContinueWith(send => send.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync())
                .Unwrap();
        }
    }
}
