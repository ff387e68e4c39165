/*
 * Builds the page from its compiled XAML, then creates a view model and makes it the binding
 * context, so the page's bindings resolve against it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EnterHouseDisinfectionCreateView : ContentPage
    {
        EnterHouseDisinfectionCreateViewModel enterHouseDisinfectionCreateViewModel;
        public EnterHouseDisinfectionCreateView()
        {
            InitializeComponent();
            // The view model gets a reference to this page, which is created only after
            // InitializeComponent has run.
            enterHouseDisinfectionCreateViewModel = new EnterHouseDisinfectionCreateViewModel(this);
            BindingContext = enterHouseDisinfectionCreateViewModel;
        }
    }
}
