/*
 * Compiled XAML page code-behind that builds its controls, then binds them to a
 * ChickenSoldConfirmationListViewModel constructed with this page.
 */
using PoutryApps.ViewModels.ChickenSoldConfirmation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenSoldConfirmationListView : ContentPage
    {
        public ChickenSoldConfirmationListView()
        {
            InitializeComponent();

            // Set after InitializeComponent, so XAML bindings resolve against this view model once
            // the controls exist.
            BindingContext = new ChickenSoldConfirmationListViewModel(this);
        }
    }
}
