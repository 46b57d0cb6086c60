using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// IHomeRouter
    /// </summary>
    internal interface IHomeRouter
    {
        /// <summary>
        /// Go to Phases page
        /// </summary>
        Task GoToPhasesPage();
        
        /// <summary>
        /// Go to Work page
        /// </summary>
        Task GoToWorkPage();
        
        /// <summary>
        /// Go to history page
        /// </summary>
        /// <param name="status">SUSPENDED or FINISHED</param>
        Task GoToHistoryPage(WorkStatus status);
        
        /// <summary>
        /// Go back
        /// </summary>
        Task GoBack();
    }
}
