/*
 * Code-behind for a compiled XAML page that builds its controls, then binds them to a new
 * water-quality view model.
 */
using PoutryApps.ViewModels.WaterQuality;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.WaterQuality
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WaterQualityCreateView : ContentPage
    {
        public WaterQualityCreateView()
        {
            InitializeComponent();
            // The view model gets a reference to this page and serves as the source for the XAML's
            // bindings.
            this.BindingContext = new WaterQualityCreateViewModel(this);
        }
    }
}
