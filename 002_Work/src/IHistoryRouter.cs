using System.Threading.Tasks;

namespace Work
{
    /// <summary>
    /// IHistoryRouter
    /// </summary>
    public interface IHistoryRouter
    {
        /// <summary>
        /// Go back to previous page
        /// </summary>
        /// <returns></returns>
        Task GoBack();
    }
}
