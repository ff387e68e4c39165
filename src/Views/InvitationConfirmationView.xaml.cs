/*
 * Code-behind for a page that builds its XAML controls, then creates a view model holding a
 * reference to this page and binds to it.
 */
using PoutryApps.ViewModels.Register;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InvitationConfirmationView : ContentPage
    {
        private InvitationConfirmationViewModel invitationConfirmationViewModel;
        public InvitationConfirmationView()
        {
            InitializeComponent();

            invitationConfirmationViewModel = new InvitationConfirmationViewModel(this);
            // Set after InitializeComponent, so the controls already exist when the page's XAML
            // bindings pick up this view model.
            BindingContext = invitationConfirmationViewModel;
        }
    }
}
