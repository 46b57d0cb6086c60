/*
 * Page class that only loads its XAML-defined content on construction.
 */
using System.ComponentModel;
using Xamarin.Forms;

namespace Work
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            InitializeComponent();
        }
    }
}
