using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Work
{
    /// <summary>
    /// Row of a production project in the scan list of PhasesPage.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProcessingProjectCell : ViewCell
    {
        public ProcessingProjectCell()
        {
            InitializeComponent();
        }
    }
}
