using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Work
{
    /// <summary>
    /// IHomeInputActionPresenter
    /// </summary>
    internal interface IHomeInputActionPresenter
    {
        /// <summary>
        /// Get processing list
        /// </summary>
        void ActionGetProcessingList();

        /// <summary>
        /// Get project list
        /// </summary>
        void ActionGetProjectList();

        /// <summary>
        /// Open history page
        /// </summary>
        /// <param name="status">SUSPENDED or FINISHED</param>
        void ActionOpenHistoryPage(WorkStatus status);

        /// <summary>
        /// Go back
        /// </summary>
        void ActionBack();
    }

    /// <summary>
    /// IHomeOutputActionPresenter
    /// </summary>
    internal interface IHomeOutputActionPresenter
    {
        /// <summary>
        /// Get processing list from server
        /// </summary>
        /// <param name="processingModelList">list of processings</param>
        void ActionGetProcessingListSuccess(List<ProcessingModel> processingModelList);

        /// <summary>
        /// Action on error while getting processing list
        /// </summary>
        /// <param name="error">ProcessingException</param>
        void ActionGetProcessingListError(ProcessingException error);

        /// <summary>
        /// Get project list from server
        /// </summary>
        /// <param name="projectModelList">list of projects</param>
        void ActionGetProjectListSuccess(List<ProjectModel> projectModelList);
        
        /// <summary>
        /// Action on error while getting project list
        /// </summary>
        /// <param name="exception">ProcessingException</param>
        void ActionGetProjectListError(ProcessingException exception);
    }

    /// <summary>
    /// IHomeDataPresenter
    /// </summary>
    internal interface IHomeDataPresenter
    {
        /// <summary>
        /// Property list of processing
        /// </summary>
        ObservableCollection<ProcessingModel> ProcessingList { get; set; }
        
        /// <summary>
        /// Property process resource list
        /// </summary>
        ObservableCollection<ProcessingResource> ProcessingResourceList { get; set; }
        
        /// <summary>
        /// Property process activity is selected
        /// </summary>
        bool IsProcessingActivitySelected { get; set; }
        
        /// <summary>
        /// Property indicating resource is visible
        /// </summary>
        bool IsResourceSelectionVisible { get; set; }
        
        /// <summary>
        /// Property text containing processing info
        /// </summary>
        string SelectedInfoText { get; set; }
    }
}
