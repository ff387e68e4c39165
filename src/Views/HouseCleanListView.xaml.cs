/*
 * Loads the page's compiled XAML, then creates a view model that is handed this page and binds the
 * page to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HouseCleanListView : ContentPage
    {

        private HouseCleanListViewModel houseCleanListViewModel;

        public HouseCleanListView()
        {
            InitializeComponent();
            this.houseCleanListViewModel = new HouseCleanListViewModel(this);
            // Set after InitializeComponent so the bindings declared in the XAML resolve against
            // this view model.
            this.BindingContext = houseCleanListViewModel;
        }
    }
}
