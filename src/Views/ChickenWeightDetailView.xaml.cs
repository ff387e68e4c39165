/*
 * Code-behind for a Xamarin.Forms page whose layout comes from compiled XAML.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ChickenWeightDetailView : ContentPage
	{
		public ChickenWeightDetailView ()
		{
			// Without this call, the controls defined in the XAML are never created.
			InitializeComponent ();
		}
	}
}
