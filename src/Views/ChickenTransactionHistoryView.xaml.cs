/*
 * Builds the page's XAML layout, then creates a ChickenTransactionViewModel that is handed this
 * page and sets it as the binding context for the page's bindings.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChickenTransactionHistoryView : ContentPage
    {
        ChickenTransactionViewModel chickenTransactionViewModel;
        public ChickenTransactionHistoryView()
        {
            InitializeComponent();

            chickenTransactionViewModel = new ChickenTransactionViewModel(this);
            this.BindingContext = chickenTransactionViewModel;
        }
    }
}
