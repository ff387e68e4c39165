/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Feed.FeedPrice{
    [XamlCompilation( XamlCompilationOptions.Compile )]
    public partial class FeedPriceStandardDetailView : ContentPage{		
		
        public FeedPriceStandardDetailView(){
            // Builds the page's XAML-defined elements; they exist only after this call.
            InitializeComponent();
        }
    }
}
