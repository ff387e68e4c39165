using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PoutryApps.ViewModels;

namespace PoutryApps.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MedicationCreateView
    {
        /// <summary>
        /// Created once per page and given this page, it also serves as the binding source for the
        /// XAML bindings.
        /// </summary>
        private MedicationCreateViewModel medicationCreateViewModel;
        public MedicationCreateView()
        {
            InitializeComponent();
            medicationCreateViewModel = new MedicationCreateViewModel(this);

            // XAML bindings declared in this page resolve against this view model.
            this.BindingContext = medicationCreateViewModel;
        }
    }
}
