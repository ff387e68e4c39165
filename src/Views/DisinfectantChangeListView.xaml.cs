/*
 * Code-behind for a page that builds its XAML controls, then creates a view model holding this
 * page and makes it the binding source.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantChangeListView : ContentPage
    {
        public DisinfectantChangeListViewModel disinfectantChangeListViewModel;
        public DisinfectantChangeListView()
        {
            InitializeComponent();

            // This runs after InitializeComponent, so the page's XAML elements already exist when
            // the view model receives the page.
            disinfectantChangeListViewModel = new DisinfectantChangeListViewModel(this);
            BindingContext = disinfectantChangeListViewModel;
        }
    }

}
