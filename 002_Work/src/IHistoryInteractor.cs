namespace Work
{
    /// <summary>
    /// IHistoryInteractor
    /// </summary>
    internal interface IHistoryInteractor
    {
        /// <summary>
        /// Get user task history from server
        /// </summary>
        void GetHistoryDataFromServer();
    }
}
