/*
 * Code-behind that only loads the compiled XAML layout for a Xamarin.Forms page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterHouseDisinfectionDetailView : ContentPage
    {
        public EnterHouseDisinfectionDetailView()
        {
            // Builds the page's XAML controls; code using them must come after this call.
            InitializeComponent();
        }
    }
}
