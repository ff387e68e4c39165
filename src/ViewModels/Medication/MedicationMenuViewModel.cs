/*
 * Each command navigates from this page to a newly built list view. The handler turns IsEnabled
 * off while the navigation service is awaited and back on once it returns.
 */
using PoutryApps.Views;
using PoutryApps.Views.Reports;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Medication
{
    /// <summary>
    /// Menu of the medication section: medications, lots, uses and the vaccine schedule.
    /// </summary>
    public class MedicationMenuViewModel : BaseViewModel
    {
        public MedicationMenuViewModel(Page page) : base(page)
        {
        }

        #region Commands
        /// <summary>
        /// Each read of a command property builds a new Command.
        /// </summary>
        public ICommand MedicationListCommand => new Command(OnMedicationListClicked);
        public ICommand MedicationLotListCommand => new Command(OnMedicationLotListClicked);
        public ICommand MedicationUseListCommand => new Command(OnMedicationUseListClicked);
        public ICommand ListVaccineScheduleCommand => new Command(OnListVaccineScheduleClicked);
        #endregion

        #region Private Methods
        /// <summary>
        /// Declared async void because Command takes a plain action; a new view instance is created
        /// on every tap.
        /// </summary>
        private async void OnMedicationListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new MedicationListView());
            IsEnabled = true;
        }

        private async void OnMedicationLotListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new MedicationLotListView());
            IsEnabled = true;
        }

        private async void OnMedicationUseListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new MedicationUseListView());
            IsEnabled = true;
        }

        private async void OnListVaccineScheduleClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new ListVaccineScheduleView());
            IsEnabled = true;
        }
        #endregion
    }
}
