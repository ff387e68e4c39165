/*
 * Builds a compiled-XAML page bound to a ChickenSoldCreateViewModel that is handed this page.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldView : ContentPage
    {
        private ChickenSoldCreateViewModel _chickenSoldViewModel;

        public ChickenSoldView()
        {
            InitializeComponent();
            // Created after InitializeComponent, so the page's XAML elements already exist when
            // the page is handed over.
            _chickenSoldViewModel = new ChickenSoldCreateViewModel(this);
            BindingContext = _chickenSoldViewModel;
        }
    }
}
