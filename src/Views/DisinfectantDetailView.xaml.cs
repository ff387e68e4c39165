/*
 * Code-behind for a compiled XAML view; the constructor builds the markup-defined UI.
 */
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantDetailView
	{
		public DisinfectantDetailView ()
		{
			InitializeComponent ();
		}
    }
}
