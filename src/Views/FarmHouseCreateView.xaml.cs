/*
 * Code-behind for a Xamarin.Forms page that builds its XAML-defined controls, then binds them to a
 * FarmHouseViewModel given this page.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FarmHouseCreateView : ContentPage
    {
        public FarmHouseCreateView()
        {
            InitializeComponent();
            BindingContext = new FarmHouseViewModel(this);
        }
    }
}
