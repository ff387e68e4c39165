/*
 * Page code-behind that loads its compiled XAML layout and attaches a view model.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class FeedInventoryView : ContentPage
	{
		public FeedInventoryView()
		{
			InitializeComponent();
			// The view model receives this page and becomes the source for its XAML bindings.
			BindingContext = new FeedInventoryViewModel(this);
		}
	}
}
