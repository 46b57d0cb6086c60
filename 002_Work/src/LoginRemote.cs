/*
 * Sends the login request through a shared Client, stores the returned technician locally and
 * reports the result as an Outcome instead of throwing. DoLogin prepares a form-encoded request,
 * sends it and accepts only status 200. Every failure inside its try block becomes a
 * LoginException, with a category chosen by the exception type caught.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Work.Managers;



namespace Work
{
    public class LoginRemote : ILoginDataService
    {
        private static readonly string source = "LOGIN REMOTE";
        private static readonly string loginResource = ClientConstants.Login.Resource.ResourcePath;
        private static readonly int loginSuccessCode = ClientConstants.Login.Resource.StatusCode.Ok;

        private Client _client;

        public LoginRemote(Client client)
        {
            _client = client;
        }
        public async Task<Outcome<TechnicianModel, LoginException>> DoLogin(LoginViewModel loginVm)
        {
            try
            {
                var method = HttpMethod.Post;
                var resource = loginResource;
                var body = loginVm?.GenerateLoginRequest("getUser");
                // Stores the request in the Client's single pending-request slot, which
                // SendRequest then sends, so two operations interleaving on one Client would
                // replace each other's request.
                _client.PrepareFromDeviceRequest(method, resource, body);

                // Cancellation through Client.CancelPendingRequests raises TaskCanceledException,
                // which reaches the final catch and is reported as generic, not canceled.
                var response = await _client.SendRequest();
                var statusCode = (int)response.StatusCode;
                var content = await response.Content.ReadAsStringAsync();
                // Both checks matter: a 2xx such as 204 passes IsSuccessStatusCode but not the 200
                // comparison, so it goes to RemoteException and then to generic.
                if (response.IsSuccessStatusCode && statusCode == loginSuccessCode)
                {
                    var technician = JsonConvert.DeserializeObject<LoginModelResponse>(content).Root;
                    // The technician is saved before the Outcome is built, so a storage failure
                    // ends in the generic branch rather than a success.
                    DbSqliteManager.Instance.InsertLoginModel(technician);
                    return new Outcome<TechnicianModel, LoginException>(
                                technician
                                );
                }
                else
                {
                    throw new RemoteException(statusCode, response.ReasonPhrase);
                }
            }
            catch (System.Net.Http.HttpRequestException e)
            {
                // Connection-level failures become nointernet with title and message joined; the
                // inner exception is the new InternetConnectionException, not the
                // HttpRequestException.
                var innerDescription = new InternetConnectionException(
                        GenericExceptionErrors.DeviceInternetConnectionErrorMessage
                    );
                return new Outcome<TechnicianModel, LoginException>(
                        new LoginException(
                                LoginException.Types.nointernet,
                                GenericExceptionErrors.DeviceInternetConnectionErrorTitle + innerDescription.Message,
                                innerDescription
                                )
                    );
            }
            catch (RemoteException e)
            {
                return new Outcome<TechnicianModel, LoginException>(
                        LoginException.FromRemoteException(e)
                    );
            }
            catch (System.NullReferenceException e)
            {
                // Reached when the response body deserializes to null and Root is then read;
                // reported as invalidData, like malformed JSON below.
                return new Outcome<TechnicianModel, LoginException>(
                        new LoginException(
                                LoginException.Types.invalidData,
                                e.Message
                                )
                    );
            }
            catch (JsonException e)
            {
                return new Outcome<TechnicianModel, LoginException>(
                        new LoginException(
                                LoginException.Types.invalidData,
                                e.Message
                                )
                    );
            }
            catch (Exception e)
            {
                return new Outcome<TechnicianModel, LoginException>(
                        new LoginException(
                                LoginException.Types.generic,
                                e.Message
                                )
                    );
            }
        }
    }
}
