/*
 * Declares the scan screen contracts, using Xamarin.Forms types. The input presenter takes raw
 * scan strings, manual quantity updates and calls that add or remove a scan handler. The
 * interactor updates a ScanModel, and its output presenter is called back through two overloads,
 * one carrying an Exception and one without. The data presenter holds the scan list, last scan and
 * current detail model.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using Work.Models;

namespace Work.Logic
{
    public interface IScanDataPresenter
    {
        ObservableCollection<ScanModel> ScanDataList { get; set; }
        ProcessingProjectDetailModel Model { get; set; }
        ScanModel LastScan { get; set; }
    }

    public interface IScanInputActionPresenter
    {
        void ActionBack();
        void ActionManualUpdate(ScanModel model, int qty);
        void HandleScanData(string data);
        void ActionAddScanHandler();
        void ActionRemoveScanHandler();
    }

    public interface IScanInteractor
    {
        void UpdateProcessingProjectDetail(ScanModel model);
    }

    public interface IScanOutputActionPresenter
    {
        void UpdateProcessingProjectDetailConfirmed(Exception e);
        void UpdateProcessingProjectDetailConfirmed();
    }

    public interface IScanRouter
    {
        Task GoBack();
    }

    public interface IScanView
    {
        ScanPage CurrentPage { get; }
        void UpdateUI();
        void UpdateFilters();
    }
}
