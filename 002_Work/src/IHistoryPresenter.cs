using System.Collections.ObjectModel;

namespace Work
{
    /// <summary>
    /// IHistoryInputActionPresenter
    /// </summary>
    public interface IHistoryInputActionPresenter
    {
        /// <summary>
        /// Call action from user back action button
        /// </summary>
        void ActionGoBack();

        /// <summary>
        /// Call action on user on update button
        /// </summary>
        void ActionUpdateTimes();

        /// <summary>
        /// Call action from user on data loading for history page
        /// </summary>
        void ActionLoadData();
    }

    /// <summary>
    /// IHistoryOutputActionPresenter
    /// </summary>
    public interface IHistoryOutputActionPresenter
    {
        /// <summary>
        /// Call action on successfully retrieved history list from server
        /// </summary>
        void ActionGetHistoryDataFromServerSuccess();

        /// <summary>
        /// Call action if there is an error while retrieving history list from server
        /// </summary>
        /// <param name="e">WorkException</param>
        void ActionGetHistoryDataFromServerError(WorkException e);
    }

    /// <summary>
    /// IHistoryDataPresenter
    /// </summary>
    internal interface IHistoryDataPresenter
    {
        /// <summary>
        /// Property containing history data loaded from server
        /// </summary>
        ObservableCollection<TechnicianProjectRequest> WorkDataList { get; set; }
        /// <summary>
        /// Set by the presenter and read by the view to turn editing of the history list on or off.
        /// </summary>
        bool IsModifyActive { get; set; }
    }
}
