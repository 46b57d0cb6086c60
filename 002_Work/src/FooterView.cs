using Xamarin.Forms;

namespace Work
{
    /// <summary>
    /// The bar at the bottom of every page; it shows nothing of its own.
    /// </summary>
    public class FooterView : ContentView
    {
    }
}
