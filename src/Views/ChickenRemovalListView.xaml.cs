using PoutryApps.ViewModels.ChickenRemoval;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenRemovalListView : ContentPage
    {
        readonly ChickenRemovalListViewModel _chickenInListViewModel;
        public ChickenRemovalListView()
        {
            InitializeComponent();
            _chickenInListViewModel = new ChickenRemovalListViewModel(this);
            // Every XAML binding on this page, including picker, list, refresh and toolbar,
            // resolves against this view model.
            BindingContext = _chickenInListViewModel;
        }
    }
}
