/*
 * Xamarin.Forms page whose content is declared in XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenInDetailView : ContentPage
    {
        public ChickenInDetailView()
        {
            // Builds the XAML-declared content; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
