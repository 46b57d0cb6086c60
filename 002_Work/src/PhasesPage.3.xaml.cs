using System.Diagnostics.CodeAnalysis;
using Work.Logic.Phases.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PhasesPage : ContentPage
    {
    }
}
