/*
 * Stores the output presenter given at construction for the job selector and defines no operations
 * beyond its constructor.
 */
using Work.Models;
using Xamarin.Essentials;

namespace Work.Logic.JobSelector
{
    public class JobSelectorInteractor : IJobSelectorInteractor
    {
        private IJobSelectorOutputActionPresenter _presenter;

        public JobSelectorInteractor(IJobSelectorOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }
    }
}
