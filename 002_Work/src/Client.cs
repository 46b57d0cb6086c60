using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Work.Managers;

namespace Work
{
    /// <summary>
    /// Wraps one HttpClient and one prepared request. Each PrepareRequest overload replaces the
    /// request and the send methods use the last one prepared, so prepare and send must not
    /// interleave between callers.
    /// </summary>
    public class Client : IClient
    {
        private static readonly string baseUrl = ClientConstants.BaseEndpoint.BaseApi;
        private static readonly string baseVersionUrl = ClientConstants.BaseEndpoint.BaseVersionApi;
        private static readonly long bufferSize = ClientConstants.Configuration.DefaultBufferSize;

        private HttpClient _client;
        private System.Uri _uri;
        private HttpRequestMessage _request;

        /// <summary>
        /// Static and shared by every instance. The constructor and each SendRequest replace it, so
        /// CancelPendingRequests reaches only the latest token.
        /// </summary>
        private static CancellationTokenSource cts;

        public Client(bool versionApi = false)
        {
            // Responses buffered by SendRequest may not exceed bufferSize (4,096,000 bytes).
            // Larger bodies make SendAsync throw HttpRequestException.
            _client = new HttpClient()
            {
                MaxResponseContentBufferSize = bufferSize
            };
            if (versionApi)
            {
                _uri = new System.Uri(baseVersionUrl);
            }
            else
            {
                _uri = new System.Uri(baseUrl);
            }

            cts = new CancellationTokenSource();
        }

        /// <summary>
        /// Prepare headers for make request to server
        /// </summary>
        /// <param name="method">http method: GET, POST, ..., etc</param>
        /// <param name="urlResource">uri for invoke a specific remote resource</param>
        /// <param name="headerParams">List of key value where the key is the header name and the value must be filled out.</param>
        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams)
        {
            // Plain concatenation, so urlResource must begin with its own separator, e.g.
            // "/api.php?" appended to the base path.
            string url = _uri?.ToString() + urlResource;
            var req = new HttpRequestMessage(method, url);
            if (headerParams != null && headerParams.Count > 0)
            {
                foreach (KeyValuePair<string, string> header in headerParams)
                {
                    // Headers.Add throws for content headers such as Content-Type; the content
                    // type comes from the request content instead.
                    req.Headers.Add(header.Key, header.Value);
                }
            }
            _request = req;
        }

        /// <summary>
        /// Prepare request with required list of parameters to send as content body
        /// </summary>
        /// <param name="method">http method: POST, PUT, PATCH only ...</param>
        /// <param name="urlResource">uri for invoke a specific remote resource</param>
        /// <param name="headerParams">List of key value where the key is the header name and the value must be filled out.</param>
        /// <param name="body">List of a specific class data serializable to request</param>
        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, List<object> body)
        {
            string url = _uri?.ToString() + urlResource;
            var req = new HttpRequestMessage(method, url);
            if (headerParams != null && headerParams.Count > 0)
            {
                foreach (KeyValuePair<string, string> header in headerParams)
                {
                    req.Headers.Add(header.Key, header.Value);
                }
            }
            // The whole list is serialized as one JSON array.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            req.Content = content;
            _request = req;
        }

        /// <summary>
        /// Prepare request with custom one parameter to send as content body
        /// </summary>
        /// <param name="method">http method: POST, PUT, PATCH only ...</param>
        /// <param name="urlResource">uri for invoke a specific remote resource</param>
        /// <param name="headerParams">List of key value where the key is the header name and the value must be filled out.</param>
        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, object body)
        {
            string url = _uri?.ToString() + urlResource;
            var req = new HttpRequestMessage(method, url);
            if (headerParams != null)
            {
                foreach (KeyValuePair<string, string> header in headerParams)
                {
                    req.Headers.Add(header.Key, header.Value);
                }
            }
            // A null body is serialized as the JSON literal null.
            var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            req.Content = content;
            _request = req;
        }

        /// <summary>
        /// Sends the object as JSON inside a single form field named fromDevice, with no extra
        /// headers.
        /// </summary>
        public void PrepareFromDeviceRequest(HttpMethod method, string urlResource, object classToSend)
        {
            string url = _uri?.ToString() + urlResource;
            var req = new HttpRequestMessage(method, url);
            string classJson = JsonConvert.SerializeObject(classToSend);
            var payload = new Dictionary<string, string>
            {
                {"fromDevice", classJson }
            };
            var content = new FormUrlEncodedContent(payload);
            req.Content = content;
            _request = req;
        }

        /// <summary>
        /// used for url xwwwform content type
        /// </summary>
        public void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, Dictionary<string, string> payload)
        {
            string url = _uri?.ToString() + urlResource;
            var req = new HttpRequestMessage(method, url);
            if (headerParams != null)
            {
                foreach (KeyValuePair<string, string> header in headerParams)
                {
                    req.Headers.Add(header.Key, header.Value);
                }
            }
            var content = new FormUrlEncodedContent(payload);
            req.Content = content;
            _request = req;
        }

        /// <summary>
        /// Return an awaitable response that contains all response message from the remote web api
        /// </summary>
        /// <returns>Task HttpResponseMessage</returns>
        public Task<HttpResponseMessage> SendRequest()
        {
            cts = new CancellationTokenSource();
            // An HttpRequestMessage can be sent only once, so each send needs a fresh prepare
            // call.
            return _client.SendAsync(_request, HttpCompletionOption.ResponseContentRead, cts.Token);
        }
        public Task<HttpResponseMessage> PostRequest(Dictionary<string,string> postVars)
        {
            var content = new FormUrlEncodedContent(postVars);
            // Uses only the prepared URI and ignores the prepared method, headers and content. A
            // prior prepare call is still required.
            return _client.PostAsync(_request.RequestUri, content);
        }
        public Task<HttpResponseMessage> SendLargeContentRequest()
        {
            // Headers-only completion leaves the body unbuffered, so the buffer limit does not
            // apply. This call and PostRequest take no token, so CancelPendingRequests cannot stop
            // them.
            return _client.SendAsync(_request, HttpCompletionOption.ResponseHeadersRead);
        }

        public Task<Stream> GetStreamAsync()
        {
            // Fetches the base URI itself and ignores any prepared request.
            return _client.GetStreamAsync(_uri);
        }
        public static void CancelPendingRequests()
        {
            try
            {
                // Errors from Cancel are logged and not rethrown.
                if (cts != null)
                {
                    cts.Cancel();
                }
            }
            catch (System.Exception ex)
            {
                App.TrackError(ex, nameof(CancelPendingRequests));
            }
        }
    }
}
