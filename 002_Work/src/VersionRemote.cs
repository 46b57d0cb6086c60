/*
 * Fetches the version record with one GET and returns every result as an Outcome rather than
 * throwing. Success needs a success status equal to the version OK code, and the body is then
 * deserialized to VersionModel. Any other status becomes a RemoteException mapped by
 * ParameterException.FromRemoteException; bad JSON becomes invalidData and any other exception
 * generic.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// Reads the latest version from the version API, whose base URL is the whole address, so the
    /// request adds no resource to it.
    /// </summary>
    public class VersionRemote : IVersionDataService
    {
        private static readonly int versionSuccessCode = ClientConstants.Version.Resource.StatusCode.Ok;

        private Client _client;

        public VersionRemote(Client client)
        {
            _client = client;
        }

        public async Task<Outcome<VersionModel, ParameterException>> GetVersionData()
        {
            try
            {
                _client.PrepareRequest(HttpMethod.Get, string.Empty, null);

                var response = await _client.SendRequest();
                var statusCode = (int)response.StatusCode;
                var content = await response.Content.ReadAsStringAsync();
                // A status in 200–299 that differs from the OK code, say 204 when that code is
                // 200, still counts as a failure.
                if (response.IsSuccessStatusCode && statusCode == versionSuccessCode)
                {
                    return new Outcome<VersionModel, ParameterException>(
                                JsonConvert.DeserializeObject<VersionModel>(content)
                                );
                }
                // Thrown only to reach the RemoteException catch, so status failures share its
                // mapping.
                throw new RemoteException(statusCode, response.ReasonPhrase);
            }
            catch (RemoteException e)
            {
                return new Outcome<VersionModel, ParameterException>(ParameterException.FromRemoteException(e));
            }
            catch (JsonException e)
            {
                return new Outcome<VersionModel, ParameterException>(new ParameterException(ParameterException.Types.invalidData, e.Message));
            }
            catch (Exception e)
            {
                return new Outcome<VersionModel, ParameterException>(new ParameterException(ParameterException.Types.generic, e.Message));
            }
        }
    }
}
