/*
 * Employee menu with two commands that open the active and the inactive employee list, with
 * IsEnabled false while each push is awaited.
 */
using PoutryApps.Views;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Employee
{
    public class EmployeeMenuViewModel : BaseViewModel
    {
        public EmployeeMenuViewModel(Page page) : base(page)
        { }

        #region Commands

        public ICommand EmployeeListCommand => new Command(OnEmployeeListClicked);
        public ICommand InactiveEmployeeListCommand => new Command(OnInactiveEmployeeListClicked);

        #endregion

        #region Private Command Methods

        private async void OnEmployeeListClicked()
        {
            IsEnabled = false;
            // The active list view is built with true and the disabled list view with false; the
            // flag goes to the views' constructors.
            await _navigationService.NavigateToAsync(Page, new EmployeeListView(true));
            IsEnabled = true;
        }

        private async void OnInactiveEmployeeListClicked()
        {
            IsEnabled = false;
            await _navigationService.NavigateToAsync(Page, new EmployeeDisabledListView(false));
            IsEnabled = true;
        }

        #endregion
    }
}
