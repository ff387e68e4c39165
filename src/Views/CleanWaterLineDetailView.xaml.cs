/*
 * Xamarin.Forms page whose layout comes from XAML compiled at build time; the constructor only
 * loads it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CleanWaterLineDetailView : ContentPage
    {
        public CleanWaterLineDetailView()
        {
            // Builds the XAML-defined controls, so named elements are null until this returns.
            InitializeComponent();
        }
    }
}
