/*
 * Sends one ScanModel's changed detail to the remote work service and reports the outcome to the
 * presenter. Success calls the parameterless UpdateProcessingProjectDetailConfirmed, error passes
 * response.Error to its overload, and any other Event value does nothing. Because the method is
 * async void, callers continue without waiting for the response.
 */
using System;
using System.Threading.Tasks;
using Work.Models;

namespace Work.Logic
{
    public class ScanInteractor : IScanInteractor
    {
        IScanOutputActionPresenter _presenter;
        public ScanInteractor(IScanOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }

        public async void UpdateProcessingProjectDetail(ScanModel model)
        {
            var response = await RemoteDataManager.Instance.WorkDataService.UpdateProcessingProjectDetailList(model).ConfigureAwait(true);
            switch (response.Event)
            {
                case OutcomeEvents.success:
                    Console.WriteLine(string.Format("UpdateProcessingProjectDetailList {0} success.", model.IdProcessingProjectDetail));                 
                    _presenter.UpdateProcessingProjectDetailConfirmed();
                    break;
                case OutcomeEvents.error:
                    Console.WriteLine(string.Format("UpdateProcessingProjectDetailList {0} error.", model.IdProcessingProjectDetail));
                    _presenter.UpdateProcessingProjectDetailConfirmed(response.Error);
                    break;
            }
        }
    }
}
