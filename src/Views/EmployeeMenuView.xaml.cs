/*
 * Employee menu page that loads its compiled XAML, then builds a view model given this page and
 * makes it the binding source.
 */
using PoutryApps.ViewModels.Employee;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeMenuView : ContentPage
    {
        private EmployeeMenuViewModel employeeMenuViewModel;

        public EmployeeMenuView()
        {
            InitializeComponent();
            employeeMenuViewModel = new EmployeeMenuViewModel(this);
            // Bindings declared in the page's XAML resolve against this view model once it is
            // assigned here.
            BindingContext = employeeMenuViewModel;
        }
    }
}
