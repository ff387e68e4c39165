/*
 * Xamarin.Forms page that builds its XAML layout, then creates a view model given this page and
 * binds to it.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FarmHouseListView : ContentPage
	{
        private readonly FarmHouseListViewModel farmHouseListViewModel;
		public FarmHouseListView ()
		{
			InitializeComponent ();

            // The view model is created after InitializeComponent, so the page's XAML elements
            // already exist when it receives the page.
            farmHouseListViewModel = new FarmHouseListViewModel(this);
            this.BindingContext = farmHouseListViewModel;
        }
	}
}
