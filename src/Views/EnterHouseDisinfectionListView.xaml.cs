/*
 * Page code-behind that builds its XAML controls, then creates a view model holding a reference to
 * this page and makes it the binding source.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterHouseDisinfectionListView : ContentPage
    {
        public EnterHouseDisinfectionListViewModel enterHouseDisinfectionList;
        public EnterHouseDisinfectionListView()
        {
            InitializeComponent();

            enterHouseDisinfectionList = new EnterHouseDisinfectionListViewModel(this);
            // Bindings declared in the page's XAML resolve against this view model once it is
            // assigned here.
            BindingContext = enterHouseDisinfectionList;
        }
    }
}
