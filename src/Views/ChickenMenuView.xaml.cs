/*
 * Code-behind for a Xamarin.Forms page that loads its XAML, then creates a view model given this
 * page and binds the page to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenMenuView : ContentPage
    {
        private ChickenMenuViewModel _chickenMenuViewModel;
        public ChickenMenuView()
        {
            InitializeComponent();
            _chickenMenuViewModel = new ChickenMenuViewModel(this);
            // XAML bindings on this page resolve against this view model instance.
            BindingContext = _chickenMenuViewModel;
        }
    }
}
