/*
 * Code-behind for a content page whose layout comes entirely from its compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantChangeDetailView : ContentPage
    {
        public DisinfectantChangeDetailView()
        {
            // Without this call the XAML-declared controls are never built and the page shows
            // empty.
            InitializeComponent();
        }
    }
}
