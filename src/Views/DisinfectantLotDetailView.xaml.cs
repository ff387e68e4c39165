using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutrySharedViewModels.ViewModels;
using Xamarin.Forms.Internals;
using PoutrySharedViewModels.Languages;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantLotDetailView : ContentPage
    {
        public DisinfectantLotDetailView()
        {            
            // Builds the XAML controls; its StaticResource style keys must resolve from
            // application resources.
            InitializeComponent();
        }
    }
}
