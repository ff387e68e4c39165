/*
 * Xamarin.Forms page that loads its compiled XAML, then builds a view model from this page and the
 * isStillWork flag and binds to it.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeListView : ContentPage
    {
        public EmployeeListViewModel employeeListViewModel;
        public EmployeeListView(bool isStillWork)
        {
            InitializeComponent();
            employeeListViewModel = new EmployeeListViewModel(this, isStillWork);
            // Bindings declared in the XAML resolve against this view model from here on.
            this.BindingContext = employeeListViewModel;
        }
    }
}
