/*
 * Builds the change-password page's view model, handing it this page, and makes it the binding
 * context for the page's XAML bindings.
 */
namespace PoutryApps.Views {

    [global::Xamarin.Forms.Xaml.XamlCompilation(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ChangePasswordView : global::Xamarin.Forms.ContentPage {
        
        private global::PoutryApps.ViewModels.ChangePasswordViewModel _changePasswordViewModel;
        
        public ChangePasswordView() {
            InitializeComponent();
            this._changePasswordViewModel = new global::PoutryApps.ViewModels.ChangePasswordViewModel(this);
            // Set after InitializeComponent, so the bindings on the elements it created resolve
            // against this view model.
            base.BindingContext = this._changePasswordViewModel;
        }
    }
}
