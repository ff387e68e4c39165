/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.WaterQuality
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WaterQualityDetailView : ContentPage
	{
		public WaterQualityDetailView()
		{
			// Builds the XAML-defined controls; without this call the page shows nothing.
			InitializeComponent();
		}
	}
}
