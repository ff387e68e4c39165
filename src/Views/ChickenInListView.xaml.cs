/*
 * Code-behind for a compiled XAML page that creates its own view model, passing the page itself to
 * it, and makes that view model the page's binding context.
 */
using PoutryApps.ViewModels;

using System.Reactive.Linq;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenInListView : ContentPage
    {
        private readonly ChickenInListViewModel _chickenInListViewModel;

        public ChickenInListView()
        {
            InitializeComponent();
            _chickenInListViewModel = new ChickenInListViewModel(this);
            // Assigned after InitializeComponent, so the bindings declared in the XAML resolve
            // against this view model.
            BindingContext = _chickenInListViewModel;
        }
    }
}
