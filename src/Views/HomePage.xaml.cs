/*
 * Builds the page's XAML content, then creates a view model that is given this page and sets it as
 * the binding source.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;

namespace PoutryApps.Views
{
    public partial class HomePage : ContentPage
    {
        HomeViewModel _homeViewModel;
        public HomePage()
        {
            InitializeComponent();
            _homeViewModel = new HomeViewModel(this);
            BindingContext = _homeViewModel;
        }
    }
}
