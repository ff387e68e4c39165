/*
 * Xamarin.Forms page that builds an EmployeeListViewModel from the caller's isStillWork flag and
 * makes it the binding source for its XAML.
 */
using PoutryApps.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeDisabledListView : ContentPage
    {
        public EmployeeListViewModel employeeListViewModel;
        public EmployeeDisabledListView(bool isStillWork)
        {
            InitializeComponent();
            // Hands the view model this page and the flag; the public field keeps the instance
            // reachable from outside the page.
            employeeListViewModel = new EmployeeListViewModel(this , isStillWork);
            BindingContext = employeeListViewModel;
        }
    }
}
