/*
 * Fetches the parameter list and the app information from the server through a shared Client and
 * returns each as an Outcome instead of throwing. Both methods send a form-encoded body carrying a
 * BaseActionModelRequest to the same resource. They differ only in the Action string and the
 * response type, and both accept only status 200. The Client holds a single pending request, so
 * each method prepares and then sends with nothing in between. Failures inside the try block
 * become ParameterException values whose category depends on the exception type caught.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace Work
{
    public class ParameterRemote : IParameterDataService
    {
        private static readonly string source = "PARAMETER REMOTE";
        private static readonly string parameterResource = ClientConstants.Parameter.Resource.ResourcePath;
        private static readonly int parameterSuccessCode = ClientConstants.Parameter.Resource.StatusCode.Ok;

        private Client _client;

        public ParameterRemote(Client client)
        {
            _client = client;
        }
        public async Task<Outcome<List<ParameterDataModel>, ParameterException>> GetParameter()
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = parameterResource;
                // The token is sent empty; only the Action distinguishes this request from
                // GetAppInfo on the same resource.
                var body = new BaseActionModelRequest()
                {
                    Action = ClientConstants.Parameter.Action,
                    Token = string.Empty
                };
                // Serializes the body to JSON and sends it as the form field fromDevice, replacing
                // any request the shared Client held before.
                _client.PrepareFromDeviceRequest(method, resource, body);

                // Cancellation through Client.CancelPendingRequests surfaces as
                // TaskCanceledException and ends in the generic branch, not as canceled.
                var response = await _client.SendRequest();

                var statusCode = (int)response.StatusCode;
                // Read before the status check; on failure, the RemoteException message comes from
                // ReasonPhrase, not from this body.
                var content = await response.Content.ReadAsStringAsync();
                // A 2xx other than 200, such as 204, fails this test and is reported through
                // RemoteException as generic.
                if (response.IsSuccessStatusCode && statusCode == parameterSuccessCode)
                {
                    // An empty body gives a null parameterResponse, so the Root access below throws
                    // NullReferenceException, reported as invalidData. A null Root instead yields
                    // a successful outcome with a null list.
                    var parameterResponse = JsonConvert.DeserializeObject<ParameterModelResponse>(content);
                    return new Outcome<List<ParameterDataModel>, ParameterException>(
                                parameterResponse.Root?.ParameterList
                                );
                }
                else
                {
                    // Thrown here and caught below, so non-200 replies go through
                    // ParameterException.FromRemoteException, where 400 becomes invalidData.
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                }
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                // For connection-level failures, title and message are joined and the
                // InternetConnectionException is attached as inner exception, giving type
                // inherited.
                var innerDescription = new InternetConnectionException(
                        GenericExceptionErrors.DeviceInternetConnectionErrorMessage
                    );
                return new Outcome<List<ParameterDataModel>, ParameterException>(
                        new ParameterException(
                                GenericExceptionErrors.DeviceInternetConnectionErrorTitle + innerDescription.Message,
                                innerDescription
                                )
                    );
            }
            catch (RemoteException e)
            {
                return new Outcome<List<ParameterDataModel>, ParameterException>(
                        ParameterException.FromRemoteException(e)
                    );
            }
            catch (System.NullReferenceException e)
            {
                // Covers an empty reply, which deserializes to null before Root is read.
                return new Outcome<List<ParameterDataModel>, ParameterException>(
                        new ParameterException(
                                ParameterException.Types.invalidData,
                                e.Message
                                )
                    );
            }
            catch (JsonException e)
            {
                // Malformed JSON is reported as invalidData, the same category as a 400 reply.
                return new Outcome<List<ParameterDataModel>, ParameterException>(
                        new ParameterException(
                                ParameterException.Types.invalidData,
                                e.Message
                                )
                    );
            }
            catch (Exception e)
            {
                // Any other exception becomes generic and keeps its own message.
                return new Outcome<List<ParameterDataModel>, ParameterException>(
                        new ParameterException(
                                ParameterException.Types.generic,
                                e.Message
                                )
                    );
            }
        }
        /// <summary>
        /// Same request flow as GetParameter, but with the app-info action and AppModelResponse,
        /// and it returns Root directly.
        /// </summary>
        public async Task<Outcome<AppDataModel, ParameterException>> GetAppInfo()
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = parameterResource;
                // Differs from GetParameter only in the action name; the token is likewise empty.
                var body = new BaseActionModelRequest()
                {
                    Action = ClientConstants.Parameter.ActionAppInfo,
                    Token = string.Empty
                };
                _client.PrepareFromDeviceRequest(method, resource, body);

                var response = await _client.SendRequest();

                var statusCode = (int)response.StatusCode;
                var content = await response.Content.ReadAsStringAsync();
                // Same exact-200 rule as GetParameter; any other status is thrown as
                // RemoteException.
                if (response.IsSuccessStatusCode && statusCode == parameterSuccessCode)
                {
                    // Here appResponse is null-checked too, so an empty body yields a successful outcome
                    // with null data rather than an error, unlike GetParameter.
                    var appResponse = JsonConvert.DeserializeObject<AppModelResponse>(content);
                    return new Outcome<AppDataModel, ParameterException>(
                                appResponse?.Root
                                );
                }
                else
                {
                    // Caught below and mapped by FromRemoteException, for example 400 to
                    // invalidData and 503 to generic.
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                }
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                // Connectivity failures are wrapped the same way as in GetParameter and arrive as
                // inherited.
                var innerDescription = new InternetConnectionException(
                        GenericExceptionErrors.DeviceInternetConnectionErrorMessage
                    );
                return new Outcome<AppDataModel, ParameterException>(
                        new ParameterException(
                                GenericExceptionErrors.DeviceInternetConnectionErrorTitle + innerDescription.Message,
                                innerDescription
                                )
                    );
            }
            catch (RemoteException e)
            {
                return new Outcome<AppDataModel, ParameterException>(
                        ParameterException.FromRemoteException(e)
                    );
            }
            catch (System.NullReferenceException e)
            {
                // Because appResponse is null-checked, this catch is reached only by a null
                // reference raised elsewhere in the try block.
                return new Outcome<AppDataModel, ParameterException>(
                        new ParameterException(
                                ParameterException.Types.invalidData,
                                e.Message
                                )
                    );
            }
            catch (JsonException e)
            {
                // Malformed JSON maps to invalidData.
                return new Outcome<AppDataModel, ParameterException>(
                        new ParameterException(
                                ParameterException.Types.invalidData,
                                e.Message
                                )
                    );
            }
            catch (Exception e)
            {
                return new Outcome<AppDataModel, ParameterException>(
                        new ParameterException(
                                ParameterException.Types.generic,
                                e.Message
                                )
                    );
            }
        }
    }
}
