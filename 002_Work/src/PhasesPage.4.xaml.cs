using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using Work.DataAccessLayer;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PhasesPage : ContentPage
	{
		/// <summary>
		/// Builds the note-card list page; items come from outside this constructor.
		/// </summary>
		public PhasesPage()
		{
			// Loads the XAML, which must precede any access to listViewProjectNoteCollection.
			InitializeComponent();
		}
	}
}
