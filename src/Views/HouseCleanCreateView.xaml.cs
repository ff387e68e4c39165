/*
 * Code-behind for a Xamarin.Forms page that loads its compiled XAML, then creates a view model
 * holding this page and binds to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseCleanCreateView : ContentPage
    {
        HouseCleanCreateViewModel houseCleanCreateViewModel;
        public HouseCleanCreateView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the XAML-defined controls already exist when the
            // view model receives this page.
            houseCleanCreateViewModel = new HouseCleanCreateViewModel(this);
            this.BindingContext = houseCleanCreateViewModel;
        }
    }
}
