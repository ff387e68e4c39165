/*
 * Page that loads its compiled XAML, then creates its view model with a reference to itself and
 * makes it the binding context.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseCleanMenuView : ContentPage
    {
        private HouseCleanMenuViewModel houseCleanMenuViewModel;

        public HouseCleanMenuView()
        {
            InitializeComponent();


            houseCleanMenuViewModel = new HouseCleanMenuViewModel(this);
            // Bindings declared in the XAML resolve against this view model.
            BindingContext = houseCleanMenuViewModel;
        }
    }
}
