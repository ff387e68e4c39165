/*
 * Builds a XAML-compiled page bound to a view model that gets the page, its image strings and an
 * edit flag.
 */
namespace PoutryApps.Views
{
	[global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class ChickenSoldImageView : global::Xamarin.Forms.ContentPage
    {
		public ChickenSoldImageView (global::System.Collections.Generic.List<string> images, bool canEditImage)
		{
			InitializeComponent ();
			// Set after InitializeComponent so the XAML-built controls already exist to bind.
			BindingContext = new PoutryApps.ViewModels.ChickenSoldImageViewModel (this, images, canEditImage);
		}
    }
}
