using PoutryApps.Controls;
using PoutryApps.Services;
using PoutrySharedViewModels;
using PoutrySharedViewModels.Converters;
using PoutrySharedViewModels.Enums;
using PoutrySharedViewModels.Languages;
using PoutrySharedViewModels.Models;
using PoutrySharedViewModels.Translaters;
using PoutrySharedViewModels.Validators;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static PoutrySharedViewModels.Controles.MyEntryCustomRenderValidator;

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
            // Created after InitializeComponent, so the page handed in already has its controls
            // built.
            employeeCreateViewModel = new ViewModels.EmployeeCreateViewModel(this);
            // Every XAML binding, such as FarmHouseList, ScanCommand and SubmitCommand, resolves
            // against this view model.
            BindingContext = employeeCreateViewModel;
        }
    }
}
