/*
 * Xamarin.Forms page whose layout comes from its paired XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldDetailView : ContentPage
    {
        public ChickenSoldDetailView()
        {
            // Loads the XAML-defined content; skipping it leaves the page empty.
            InitializeComponent();
        }
    }
}
