/*
 * Code-behind for a compiled XAML page that binds its controls to an expense-transaction list view
 * model.
 */
using PoutryApps.ViewModels.ExpenseTransaction;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.ExpenseTransaction
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseTransactionListView : ContentPage
    {
        public ExpenseTransactionListView()
        {
            InitializeComponent();
            // The view model receives this page instance, and the XAML bindings use the view model
            // as their source.
            BindingContext = new ExpenseTransactionListViewModel(this);
        }
    }
}
