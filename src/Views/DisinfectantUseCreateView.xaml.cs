/*
 * Builds the page from its compiled XAML, then binds it to a new view model that is given this
 * page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisinfectantUseCreateView : ContentPage
    {
        PoutryApps.ViewModels.DisinfectantUseCreateViewModel disinfectantUseCreateViewModel;
        public DisinfectantUseCreateView()
        {
            InitializeComponent();
            disinfectantUseCreateViewModel = new ViewModels.DisinfectantUseCreateViewModel(this);
            // Child controls inherit this BindingContext, so the XAML bindings resolve against the
            // view model.
            BindingContext = disinfectantUseCreateViewModel;
        }
    }
}
