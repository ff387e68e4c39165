/*
 * Page that loads its compiled XAML, creates a RegistrationViewModel from itself and the
 * invitation code, and uses that view model as its binding source.
 */
using PoutryApps.ViewModels.Register;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    /// <summary>
    /// RegistrationView
    /// </summary>
    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class RegistrationView : ContentPage
    {
        private RegistrationViewModel registrationViewModel;
        public RegistrationView(string invitationCode)
        {
            InitializeComponent();
            // The view model gets a reference to this page as well as the code.
            this.registrationViewModel = new RegistrationViewModel(this, invitationCode);
            // Bindings declared in the XAML resolve against this view model.
            BindingContext = registrationViewModel;
        }
    }
}
