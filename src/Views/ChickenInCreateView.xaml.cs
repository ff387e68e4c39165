using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChickenInCreateView : ContentPage
	{
        ChickenInCreateViewModel ChickenInViewModel;
		public ChickenInCreateView ()
		{
			InitializeComponent ();

            // Built after InitializeComponent, so the page handed to the view model already has
            // its XAML controls.
            ChickenInViewModel = new ChickenInCreateViewModel(this);
            // Bindings declared in the page's XAML resolve against this view model.
            BindingContext = ChickenInViewModel;
		}
	}
}
