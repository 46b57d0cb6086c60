using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// IClient interface
    /// </summary>
    public interface IClient
    {
        /// <summary>
        /// PrepareRequest without parameters
        /// </summary>
        /// <param name="method">HTTP method</param>
        /// <param name="urlResource">URL of web resource</param>
        /// <param name="headerParams">Request parameters such as content type and authorization</param>
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams);

        /// <summary>
        /// PrepareRequest with the dictionary parameter
        /// </summary>
        /// <param name="method">HTTP method</param>
        /// <param name="urlResource">URL of web resource</param>
        /// <param name="headerParams">Request parameters such as content type and authorization</param>
        /// <param name="payload">Dictionary with parameters</param>
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, Dictionary<string, string> payload);

        /// <summary>
        /// PrepareRequest with the list of objects as body request
        /// </summary>
        /// <param name="method">HTTP method</param>
        /// <param name="urlResource">URL of web resource</param>
        /// <param name="headerParams">Request parameters such as content type and authorization</param>
        /// <param name="body">List of objects</param>
        void PrepareRequest(HttpMethod method, string urlResource, Dictionary<string, string> headerParams, List<object> body);

        /// <summary>
        /// SendRequest
        /// </summary>
        /// <returns>HttpResponseMessage instance</returns>
        Task<HttpResponseMessage> SendRequest();
    }
}
