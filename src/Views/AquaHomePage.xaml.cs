/*
 * Xamarin.Forms page that builds its compiled XAML layout, then creates a HomeViewModel holding
 * this page and makes it the binding source.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AquaHomePage : ContentPage
    {
        HomeViewModel _homeViewModel;
        public AquaHomePage()
        {
            InitializeComponent();
            _homeViewModel = new HomeViewModel(this);
            // Set after InitializeComponent, so the XAML bindings resolve against this view model.
            this.BindingContext = _homeViewModel;
        }
    }
}
