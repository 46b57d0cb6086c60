/*
 * Holds the presenter's output interface so the logic layer can report back; it defines no
 * operations yet.
 */
namespace Work.Logic
{
    public class ProjectSelectorInteractor : IProjectSelectorInteractor
    {
        private IProjectSelectorOutputActionPresenter _presenter;

        public ProjectSelectorInteractor(IProjectSelectorOutputActionPresenter presenter)
        {
            _presenter = presenter;
        }
    }
}
