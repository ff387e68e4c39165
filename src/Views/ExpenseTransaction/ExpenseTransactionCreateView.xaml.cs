/*
 * A Xamarin.Forms page that builds its view model, handing it the page itself, then sets that view
 * model as the binding context for the XAML.
 */
using PoutryApps.ViewModels.ExpenseTransaction;
using Xamarin.Forms;

namespace PoutryApps.Views.ExpenseTransaction
{
    public partial class ExpenseTransactionCreateView : ContentPage
    {
        ExpenseTransactionCreateViewModel _expenseTransactionCreateViewModel;
        public ExpenseTransactionCreateView()
        {
            // Loads the XAML-defined controls first, so bindings have elements to attach to.
            InitializeComponent();
            _expenseTransactionCreateViewModel = new ExpenseTransactionCreateViewModel(this);
            BindingContext = _expenseTransactionCreateViewModel;
        }
    }
}
