/*
 * A Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedInDetailView : ContentPage
    {
        public FeedInDetailView()
        {
            // Builds the controls declared in the page's XAML.
            InitializeComponent();
        }
    }
}
