/*
 * Xamarin.Forms page code-behind whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedOutDetailView : ContentPage
    {
        public FeedOutDetailView()
        {
            // Builds the XAML-declared controls; without this call the page stays empty.
            InitializeComponent(); 
        }
    }
}
