/*
 * Builds the page from compiled XAML, creates a view model that receives the page itself, and
 * binds the page to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingView : ContentPage
    {
        SettingViewModel settingViewModel;

        public SettingView()
 
        {
            InitializeComponent();
            settingViewModel = new SettingViewModel(this);
            // Bindings declared in the XAML resolve against this view model once it is assigned.
            BindingContext = settingViewModel;
        }


    }
}
