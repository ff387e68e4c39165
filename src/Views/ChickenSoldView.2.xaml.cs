using PoutryApps.ViewModels.Chicken;
using Rg.Plugins.Popup.Contracts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldView : ContentPage
    {
        public ChickenSoldView()
        {
            // Loads the compiled markup; named controls stay null until this runs.
            InitializeComponent();
        }
    }
}
