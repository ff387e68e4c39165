/*
 * Code-behind for a XAML page whose constructor only loads its markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Feed
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FeedDetailView : ContentPage
    {
        public FeedDetailView()
        {
            // Named XAML elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
