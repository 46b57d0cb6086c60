/*
 * Shortcut for the iOS-only setting that keeps a content page's layout within the safe area.
 */
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Work
{
    public static class PageExtensions
    {
        public static void SetUseSafeArea(this ContentPage page, bool value)
        {
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Page.SetUseSafeArea(page.On<Xamarin.Forms.PlatformConfiguration.iOS>(), value);
        }
    }
}
