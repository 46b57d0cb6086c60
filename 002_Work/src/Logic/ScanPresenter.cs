/*
 * Drives the scan page: at construction it attaches to the Honeywell reader's scan event, and each
 * barcode is routed into HandleScanData. A scan's code is matched against DetailCode in
 * ScanDataList, and QuantityVerified is set on the chosen row. The row is then sent through the
 * interactor and recorded as LastScan, after which the view refreshes its filters and UI. When
 * several rows share a code, only rows needing a job order are candidates, and a popup lets the
 * user pick when more than one remains. The interactor reports back through the
 * UpdateProcessingProjectDetailConfirmed overloads, and a failure shows an alert.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Work.Models;
using Work.Pages;
using Work.Utilities;

namespace Work.Logic
{
    public class ScanPresenter : IScanDataPresenter, IScanInputActionPresenter, IScanOutputActionPresenter
    {
        IScanView _view;
        IScanRouter _router;
        IScanInteractor _interactor;

        /// <summary>
        /// True while ScanPresenter_ScanEvent is attached to the reader, so repeated add or remove
        /// calls attach or detach it at most once.
        /// </summary>
        bool _scannerActive;

        public ScanPresenter(IScanView view)
        {
            _view = view;
            _interactor = new ScanInteractor(this);
            _router = new ScanRouter(view);

            Model = new ProcessingProjectDetailModel();

            ScanDataList = new ObservableCollection<ScanModel>();

            ActionAddScanHandler();
        }

        /// <summary>
        /// Expects "code|quantity": "A12|3" gives code A12 and quantity 3, parsed with the current
        /// culture. A missing quantity part or a non-numeric value throws into the catch, which
        /// only logs and skips the view refresh.
        /// </summary>
        public async void HandleScanData(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                return;
            }
            try
            {

                var parsedData = data.Split('|');

                // Where is lazy, so this query over ScanDataList is re-run on each Any, Count and
                // First below.
                var matchingItems = ScanDataList.Where(i => i.DetailCode == parsedData[0]);
                if (matchingItems == null || !matchingItems.Any())
                {
                    Console.WriteLine("Scanned item not found for this project");
                    return;
                }

                if (matchingItems.Count() == 1)
                {
                    Console.WriteLine(string.Format("Updating job {0} | {1}", matchingItems.First().IdProcessingProjectDetail, matchingItems.First().DetailCode ));
                    ScanDataList[ScanDataList.IndexOf(matchingItems.First())].QuantityVerified = int.Parse(parsedData[1], NumberStyles.Integer, CultureInfo.CurrentCulture);
                    _interactor.UpdateProcessingProjectDetail(ScanDataList[ScanDataList.IndexOf(matchingItems.First())]);
                    LastScan = ScanDataList[ScanDataList.IndexOf(matchingItems.First())];
                }
                else
                {                    
                    var jobOrder = new List<ScanModel>();
                    // Sorted list of the matching items that need a job order selection
                    foreach (var j in matchingItems.OrderBy(i => i.JobOrder))
                    {
                        if (j.JobOrderNeedsSelection)
                        {
                            jobOrder.Add(j);
                        }
                    }

                    // If no items need completition
                    if (jobOrder.Count == 0)
                    {
                        // Nothing is updated in this case, but the view is still refreshed below.
                        Console.WriteLine("No jobs with current code " + parsedData[0] + " need to be completed.");                        
                    }
                    // If more than one item to complete with current code
                    else if (jobOrder.Count > 1)
                    {
                        // The popup's PopupClosedTask yields the chosen job order; if that value
                        // matches no candidate, First throws into the catch.
                        var orderPopup = new RequestOrderPopupPage(jobOrder);
                        await PopupNavigation.Instance.PushAsync(orderPopup).ConfigureAwait(true);

                        // Wait for user selection
                        var selectedOrder = await orderPopup.PopupClosedTask.ConfigureAwait(true);
                        var selectedJob = jobOrder.First(j => j.JobOrder == selectedOrder);
                        Console.WriteLine(string.Format("Selected job order: {0} | job id: {1}", selectedOrder, selectedJob.IdProcessingProjectDetail));

                        selectedJob.QuantityVerified = int.Parse(parsedData[1], NumberStyles.Integer, CultureInfo.CurrentCulture);                        
                        _interactor.UpdateProcessingProjectDetail(selectedJob);
                        // Looks the row up by IdProcessingProjectDetail to copy the quantity and
                        // to pick the entry recorded as LastScan.
                        ScanDataList.First(m => m.IdProcessingProjectDetail == selectedJob.IdProcessingProjectDetail).QuantityVerified = selectedJob.QuantityVerified;
                        LastScan = ScanDataList.First(m => m.IdProcessingProjectDetail == selectedJob.IdProcessingProjectDetail);
                    }
                    // If only one item needs complete with currently scanned code
                    else
                    {
                        // With a single candidate, that row is updated directly and the user is
                        // not prompted.
                        var firstJob = jobOrder.First();
                        firstJob.QuantityVerified = int.Parse(parsedData[1], NumberStyles.Integer, CultureInfo.CurrentCulture);
                        _interactor.UpdateProcessingProjectDetail(firstJob);
                        ScanDataList[ScanDataList.IndexOf(jobOrder.First())].QuantityVerified = firstJob.QuantityVerified;                        
                        LastScan = ScanDataList[ScanDataList.IndexOf(jobOrder.First())];
                    }                    
                }
                _view.UpdateFilters();

                _view.UpdateUI();
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Runs on every reader scan; the barcode and timestamp are read from the reader singleton
        /// rather than from the event arguments.
        /// </summary>
        void ScanPresenter_ScanEvent(object sender, EventArgs e)
        {
            string data = HoneywellReader.GetInstance().BarcodeData;

            Console.WriteLine(string.Format("\n\t\t\t\t{0}|\n\t\t\t\t{1}", data, HoneywellReader.GetInstance().BarcodeTimestamp));

            HandleScanData(data);
        }

        public ProcessingProjectDetailModel Model { get; set; }
        public ObservableCollection<ScanModel> ScanDataList { get; set; }
        public ScanModel LastScan { get; set; }        

        public void ActionBack()
        {
            _router.GoBack();
        }

        public void ActionAddScanHandler()
        {
            if (!_scannerActive)
            {               
                HoneywellReader.GetInstance().ScanEvent += ScanPresenter_ScanEvent;
                _scannerActive = true;
            }
        }

        public void ActionRemoveScanHandler()
        {
            if (_scannerActive)
            {
                HoneywellReader.GetInstance().ScanEvent -= ScanPresenter_ScanEvent;
                _scannerActive = false;
            }
        }

        /// <summary>
        /// model must be an element of ScanDataList, otherwise IndexOf returns -1 and the indexer
        /// throws. The interactor call is not awaited, so the UI refreshes before the server
        /// answers.
        /// </summary>
        public void ActionManualUpdate(ScanModel model, int qty)
        {
            model.QuantityVerified = qty;
            _interactor.UpdateProcessingProjectDetail(model);
            ScanDataList[ScanDataList.IndexOf(model)].QuantityVerified = model.QuantityVerified;
            LastScan = ScanDataList[ScanDataList.IndexOf(model)];
            _view.UpdateUI();
            _view.UpdateFilters();
        }

        public void UpdateProcessingProjectDetailConfirmed()
        {
            
        }

        /// <summary>
        /// The verified quantity did not reach the server, so the user is told to try again.
        /// </summary>
        public async void UpdateProcessingProjectDetailConfirmed(Exception e)
        {            
            Console.WriteLine(e);
            // The alert is awaited here, but the interactor calling this async void method does
            // not wait for it to close.
            await _view.CurrentPage.DisplayAlert("Errore", "Aggiornamento non avvenuto. Controllare la connessione alla rete e riprovare", "Chiudi");
        }
    }
}
