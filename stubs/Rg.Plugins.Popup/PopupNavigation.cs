// Stand-in for Rg.Plugins.Popup's PopupNavigation: popups are pushed and popped as modal
// pages of Application.Current.MainPage.
using System.Linq;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();

        static INavigation Navigation => Application.Current.MainPage.Navigation;

        public async Task PushAsync(PopupPage page, bool animate = true)
        {
            await page.AppearingAnimationBegin();
            await Navigation.PushModalAsync(page, animate);
            // The popup is on screen, and has appeared, once the push is done.
            ((IPageController)page).SendAppearing();
            await page.AppearingAnimationEnd();
        }

        // Pops the top modal page if it is a popup.
        public async Task PopAsync(bool animate = true)
        {
            if (Navigation.ModalStack.LastOrDefault() is PopupPage page)
            {
                await page.DisappearingAnimationBegin();
                await Navigation.PopModalAsync(animate);
                await page.DisappearingAnimationEnd();
            }
        }

        public async Task PopAllAsync(bool animate = true)
        {
            var popups = Navigation.ModalStack.Reverse().TakeWhile(p => p is PopupPage).Count();
            for (var i = 0; i < popups; i++)
                await PopAsync(animate);
        }
    }
}

namespace Rg.Plugins.Popup.Extensions
{
    public static class NavigationExtensions
    {
        public static Task PopPopupAsync(this INavigation navigation, bool animate = true) =>
            PopupNavigation.Instance.PopAsync(animate);
    }
}
