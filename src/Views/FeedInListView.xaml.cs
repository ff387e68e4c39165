/*
 * Compiled XAML page whose constructor loads its markup, then creates a view model given this page
 * and sets it as the binding context.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedInListView : ContentPage
    {
        private FeedInListViewModel _feedInListViewModel;
        public FeedInListView()
        {
            InitializeComponent();
            // Runs after InitializeComponent, so the page's XAML elements already exist when the
            // view model receives the page.
            _feedInListViewModel = new FeedInListViewModel(this);
            BindingContext = _feedInListViewModel;
        }
    }
}
