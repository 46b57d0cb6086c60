/*
 * Implements the work calls over HTTP: each public method builds or stamps a request object with
 * its action and hands Send a deserializer and an error mapper. Send posts the body to the single
 * processing resource and accepts only a success status equal to the processing OK code. Any
 * failure comes back as the typed error in the Outcome. Processing, scan and project calls report
 * ProcessingException; technician project history, send and update report WorkException and stamp
 * the caller's own request objects in place.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Work.Models;

namespace Work
{
    /// <summary>
    /// Work calls, each posted as one action to the shared resource through one Client, so calls
    /// on one instance must not overlap between prepare and send.
    /// </summary>
    public class WorkRemote : IWorkService
    {
        private static readonly string workResource = ClientConstants.Processing.Resource.ResourcePath;
        /// <summary>
        /// Read once from ClientConstants; every call posts to this one resource and differs only
        /// by the action in its body.
        /// </summary>
        private static readonly int workSuccessCode = ClientConstants.Processing.Resource.StatusCode.Ok;

        private Client _client;

        public WorkRemote(Client client)
        {
            _client = client;
        }

        public Task<Outcome<List<ProcessingModel>, ProcessingException>> GetProcessingList(TechnicianModel technicianModel)
        {
            // The list sits at Root.ProcessingModelList. A null Root, as for a body of null,
            // throws NullReferenceException inside Send, which ProcessingError reports as
            // invalidData.
            return Send(() => ProcessingModelsRequest.GenerateProcessingRequest(ClientConstants.Processing.Action, technicianModel.IdTechnician),
                content => JsonConvert.DeserializeObject<ProcessingModelResponse>(content).Root.ProcessingModelList, ProcessingError);
        }

        public Task<Outcome<ScanModelResponse, ProcessingException>> GetProcessingProjectDetailList(TechnicianModel technicianModel)
        {
            return Send(() =>
            {
                // Scan details are requested by technician id only, and the whole response comes
                // back without unwrapping.
                var request = new ScanModelRequest() { IdTechnician = technicianModel.IdTechnician };
                request.InitializeRequest(ClientConstants.Scan.Action);
                return request;
            }, JsonConvert.DeserializeObject<ScanModelResponse>, ProcessingError);
        }

        public Task<Outcome<UpdateScanModelResponse, ProcessingException>> UpdateProcessingProjectDetailList(ScanModel data)
        {
            return Send(() =>
            {
                var request = new UpdateScanModelRequest();
                // The scan model being updated goes into InitializeRequest along with the action.
                request.InitializeRequest(ClientConstants.UpdateScan.Action, data);
                return request;
            }, JsonConvert.DeserializeObject<UpdateScanModelResponse>, ProcessingError);
        }

        public Task<Outcome<List<ProjectModel>, ProcessingException>> GetProjectList(TechnicianModel technicianModel, ProcessingModel processingData, ProcessingResource processingResource = null)
        {
            return Send(() =>
            {
                // The response is unwrapped through Root.Projects, with the same invalidData
                // result as the processing list when Root is missing.
                var request = new ProjectRequest();
                request.InitializeRequest(ClientConstants.Project.Action, technicianModel, processingData, processingResource);
                return request;
            }, content => JsonConvert.DeserializeObject<ProjectResponse>(content).Root.Projects, ProcessingError);
        }

        public Task<Outcome<TechnicianProjectHistoryResponse, WorkException>> GetTechnicianProjectHistory(TechnicianProjectHistoryRequest data)
        {
            return Send(() =>
            {
                // The caller's request is changed in place by adding the action, then posted
                // itself.
                data.InitializeRequest(ClientConstants.TechnicianProjectHistory.Action);
                return data;
            }, JsonConvert.DeserializeObject<TechnicianProjectHistoryResponse>, WorkError);
        }

        public Task<Outcome<TechnicianProjectResponse, WorkException>> SendTechnicianProjectWork(TechnicianProjectRequest projectData)
        {
            return Send(() =>
            {
                projectData.InitializeRequest(ClientConstants.TechnicianProject.Action);
                return projectData;
            }, JsonConvert.DeserializeObject<TechnicianProjectResponse>, WorkError);
        }

        public Task<Outcome<TechnicianProjectResponse, WorkException>> UpdateTechnicianProjectWork(TechnicianProjectUpdateRequest data)
        {
            return Send(() =>
            {
                data.InitializeRequest(ClientConstants.TechnicianProjectUpdate.Action);
                return data;
            }, JsonConvert.DeserializeObject<TechnicianProjectResponse>, WorkError);
        }

        /// <summary>
        /// Posts the body in the fromDevice form field; only exactly 200 counts as success, and
        /// every failure, building the body included, comes back as the typed error.
        /// </summary>
        private async Task<Outcome<T, E>> Send<T, E>(Func<object> body, Func<string, T> read, Func<Exception, E> toError)
            where E : Exception
        {
            try
            {
                _client.PrepareFromDeviceRequest(HttpMethod.Post, workResource, body());

                var response = await _client.SendRequest();
                var statusCode = (int)response.StatusCode;
                var content = await response.Content.ReadAsStringAsync();
                // IsSuccessStatusCode admits 200–299, and the equality narrows that to the one OK
                // code. So a 201 or 204 still ends as a RemoteException unless it is the OK code.
                if (response.IsSuccessStatusCode && statusCode == workSuccessCode)
                {
                    // read can throw too, on bad JSON or a missing Root, and the catch below maps
                    // that.
                    return new Outcome<T, E>(read(content));
                }
                // Thrown only to reach the catch, where the mapper turns the status code into the
                // error.
                throw new RemoteException(statusCode, response.ReasonPhrase);
            }
            catch (Exception e)
            {
                // The mapper passed in, not the exception, decides the error class, which lets one
                // Send serve both ProcessingException and WorkException calls.
                return new Outcome<T, E>(toError(e));
            }
        }

        /// <summary>
        /// Picks the ProcessingException by the runtime type of e. A RemoteException is mapped by
        /// its status code. An HttpRequestException, such as a failed connection, becomes
        /// nointernet with the device-connection title and message joined and e kept as the inner
        /// exception. NullReferenceException and JsonException become invalidData, and anything
        /// else generic.
        /// </summary>
        private static ProcessingException ProcessingError(Exception e)
        {
            switch (e)
            {
                case RemoteException remote:
                    return ProcessingException.FromRemoteException(remote);
                case HttpRequestException _:
                    return new ProcessingException(ProcessingException.Types.nointernet, GenericExceptionErrors.DeviceInternetConnectionErrorTitle + GenericExceptionErrors.DeviceInternetConnectionErrorMessage, e);
                case NullReferenceException _:
                // A null reference counts as bad data whether it came from a missing Root or from
                // a null argument while building the body.
                case JsonException _:
                    return new ProcessingException(ProcessingException.Types.invalidData, e.Message);
                default:
                    return new ProcessingException(ProcessingException.Types.generic, e.Message);
            }
        }

        /// <summary>
        /// Same mapping as ProcessingError, producing WorkException values.
        /// </summary>
        private static WorkException WorkError(Exception e)
        {
            switch (e)
            {
                case RemoteException remote:
                    return WorkException.FromRemoteException(remote);
                case HttpRequestException _:
                    return new WorkException(WorkException.Types.nointernet, GenericExceptionErrors.DeviceInternetConnectionErrorTitle + GenericExceptionErrors.DeviceInternetConnectionErrorMessage, e);
                case NullReferenceException _:
                case JsonException _:
                    return new WorkException(WorkException.Types.invalidData, e.Message);
                default:
                    return new WorkException(WorkException.Types.generic, e.Message);
            }
        }
    }
}
