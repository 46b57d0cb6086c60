/*
 * Content view whose layout comes from XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace Work
{
    //Header Auswahl Leiste 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderView : ContentView
    {

        public HeaderView()
        {
            // Creates the child elements declared in the XAML.
            InitializeComponent();
        }
    }
}
