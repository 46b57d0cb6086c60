using System.Runtime.CompilerServices;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhasesPage : ContentPage
	{
	}
}
