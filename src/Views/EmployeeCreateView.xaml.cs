/*
 * Loads the employee creation page from compiled XAML, then binds it to a view model that is given
 * a reference to the page itself.
 */
using PoutryApps.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmployeeCreateView : ContentPage
    {
        #region Variables
        private PoutryApps.ViewModels.EmployeeCreateViewModel employeeCreateViewModel;
        #endregion
        public EmployeeCreateView()
        {
            InitializeComponent();
            // The view model is built after InitializeComponent, so the page it receives already
            // has its XAML elements created.
            employeeCreateViewModel = new ViewModels.EmployeeCreateViewModel(this);
            BindingContext = employeeCreateViewModel;
        }
    }
}
