/*
 * Code-behind for a content page whose layout comes from its compiled XAML markup.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantUseDetailView : ContentPage
    {
        public DisinfectantUseDetailView()
        {
            // Builds the XAML-declared controls; without this call the page would stay empty.
            InitializeComponent();
        }
    }
}
