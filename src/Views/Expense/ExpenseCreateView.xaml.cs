/*
 * Popup page that loads its compiled XAML, then binds it to a new expense-creation view model.
 */
using PoutryApps.ViewModels.Expense;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.Expense
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseCreateView : PopupPage
    {
        public ExpenseCreateView()
        {
            InitializeComponent();
            // The view model receives this page, so it holds a reference back to the popup.
            this.BindingContext = new ExpenseCreateViewModel(this);
        }
    }
}
