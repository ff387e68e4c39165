/*
 * Code-behind for a Xamarin.Forms page whose content comes only from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChickenRemovalDetailView : ContentPage
	{
		public ChickenRemovalDetailView ()
		{
			// Builds the layout declared in the XAML into this instance.
			InitializeComponent ();
		}
	}
}
