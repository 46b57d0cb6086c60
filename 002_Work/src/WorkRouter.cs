/*
 * Shows the yes/no prompts that gate confirming or resuming work time and pops the current page,
 * always through the view's current page.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Work
{
internal class WorkRouter  : IWorkRouter
{
    private IWorkPageView _view;

    public WorkRouter(IWorkPageView view)
    {
        _view = view;
    }

    public async Task GoBack()
    {
        await _view.CurrentPage.Navigation.PopAsync();
    }

    public async Task<bool> ConfirmWork()
    {
            // DisplayAlert returns true when "Conferma" is tapped and false for "Annulla".
            return await _view.CurrentPage.DisplayAlert("Attenzione", "Confermi l'inserimento del tempo di lavoro?",
                "Conferma", "Annulla");
    }
    
    public async Task<bool> ContinueWork()
    {
        return await _view.CurrentPage.DisplayAlert("Attenzione", "Confermi di far riprendere il cronometro da dove è stato fermato?",
            "Conferma", "Annulla");
    }
}
}
