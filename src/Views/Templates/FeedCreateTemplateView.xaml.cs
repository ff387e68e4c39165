/*
 * Code-behind for a content view whose layout comes from compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Templates
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedCreateTemplateView : ContentView
    {
		public FeedCreateTemplateView()
		{
			// Loads the XAML-defined children; without it the view stays empty.
			InitializeComponent();
		}
	}
}
