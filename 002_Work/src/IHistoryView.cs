using System.Collections.ObjectModel;

namespace Work
{
    /// <summary>
    /// IHistoryView
    /// </summary>
    public interface IHistoryView
    {
        /// <summary>
        /// Property reference to current page
        /// </summary>
        HistoryPage CurrentPage { get; }
        
        /// <summary>
        /// Change history list
        /// </summary>
        /// <param name="data">list of task request</param>
        void UpdateWorkList(ObservableCollection<TechnicianProjectRequest> data);
    }
}
