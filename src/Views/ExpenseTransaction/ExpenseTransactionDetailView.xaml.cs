/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in its XAML file and compiled ahead
 * of time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views.ExpenseTransaction
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExpenseTransactionDetailView : ContentPage
    {
        public ExpenseTransactionDetailView()
        {
            // Builds the XAML-defined controls, so named elements exist only after this call.
            InitializeComponent();
        }
    }
}
