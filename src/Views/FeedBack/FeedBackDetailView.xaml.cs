/*
 * Code-behind for a Xamarin.Forms page whose layout comes from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.FeedBack
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedBackDetailView : ContentPage
    {
        public FeedBackDetailView()
        {
            // Builds the XAML-declared controls; named elements stay null until this runs.
            InitializeComponent();
        }
    }
}
