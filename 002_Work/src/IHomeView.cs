using System.Collections.ObjectModel;

namespace Work
{
    /// <summary>
    /// IHomeView
    /// </summary>
    internal interface IHomeView
    {
        /// <summary>
        /// Property container to current page
        /// </summary>
        HomePage CurrentPage { get; }
        
        /// <summary>
        /// Property list of processing
        /// </summary>
        ObservableCollection<ProcessingModel> ProcessingList { get; set; }
        
        /// <summary>
        /// Property text containing processing infos
        /// </summary>
        string SelectedInfoText { get; set; }
        
        /// <summary>
        /// Stop activity indicator
        /// </summary>
        void StopActivityIndicator();
        
        /// <summary>
        /// Start activity indicator
        /// </summary>
        void StartActivityIndicator();
    }
}
