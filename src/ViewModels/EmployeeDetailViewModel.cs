/*
 * Backs the detail page of one existing employee, which the base class receives as a model plus
 * its position (iterator) in the list that opened it. Saving validates, calls the service edit,
 * sends "EmployeeEdited" and navigates back. Deleting asks for confirmation, deletes by the
 * model's Guid, sends "EmployeeDeleted" and navigates back. Both paths need a live connection,
 * pass exceptions to the exception handler and reset IsBusy in finally.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class EmployeeDetailViewModel : EmployeeBaseViewModel
    {
        public EmployeeDetailViewModel(Page page, EmployeeModel employeeModel, int iterator) : base(page, employeeModel, iterator)
        {

        }

        public System.Windows.Input.ICommand SubmitCommand
        {
            get => new Command(OnUpdateAsync);
        }

        public System.Windows.Input.ICommand DeleteCommand
        {
            get => new Command(OnDelete);
        }

        private async void OnUpdateAsync()
        {
            try
            {
                var modelValid = await IsModelValid();
                if (modelValid && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _employeeService.EditEmployeeAsync(EmployeeModel);

                    // The list view model matches this sender against the detail page it opened
                    // and uses the sender's Iterator to find the row. The message therefore has to
                    // be sent by this instance.
                    MessagingCenter.Send(this, "EmployeeEdited", EmployeeModel);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"),
                        "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception ex)
            {

                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }

        }

        private async void OnDelete()
        {
            try
            {
                // If the user declines, the model is null or there is no connection, nothing is
                // deleted or sent and the page stays open. A false answer is not treated as an
                // error.
                var userMakeSure = await _dialogService.ConfirmDialog(
                    _languageService.GetString("str_DeleteConfirmation"),
                    _languageService.GetString("str_Yes"),
                    _languageService.GetString("str_No"));

                if (userMakeSure && EmployeeModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _employeeService.DeleteEmployeeAsync(EmployeeModel.Guid);

                    MessagingCenter.Send(this, "EmployeeDeleted", EmployeeModel);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"),
                        "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception ex)
            {

                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }

        }
    }
}
