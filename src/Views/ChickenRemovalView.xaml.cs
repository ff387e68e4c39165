/*
 * Page whose XAML bindings resolve against a ChickenRemovalCreateViewModel, which the page creates
 * and gives a reference to itself.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenRemovalView : ContentPage
    {
        ChickenRemovalCreateViewModel _chickenRemovalViewModel;
        public ChickenRemovalView()
        {
            InitializeComponent();
            // Created after InitializeComponent, so the page's XAML elements exist when the view
            // model receives the page.
            _chickenRemovalViewModel = new ChickenRemovalCreateViewModel(this);
            BindingContext = _chickenRemovalViewModel;
        }
    }
}
