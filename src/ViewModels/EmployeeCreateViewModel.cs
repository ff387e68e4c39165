/*
 * Backs the employee creation page. The submit command validates the form through the base class
 * and, when a connection is available, creates the employee through the employee service. It then
 * sends an "EmployeeAdded" message carrying the model, shows a success dialog and resets the form
 * for the next entry. Exceptions go to the exception handler service, and IsBusy is cleared in
 * every case.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class EmployeeCreateViewModel : EmployeeBaseViewModel
    {
        public EmployeeCreateViewModel(Page page) : base(page)
        {
        }

        public System.Windows.Input.ICommand SubmitCommand
        {
            get => new Command(OnCreateAsync);
        }
        
        private async void OnCreateAsync()
        {
            try
            {
                var modelValid = await IsModelValid();
                if (modelValid && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var employeeDto = await _employeeService.CreateEmployeeAsync(EmployeeModel);
                    // Guid is taken from the service's result before the "EmployeeAdded" message
                    // goes out, so listeners receive the new employee after the server has
                    // assigned it.
                    this.Guid = employeeDto.Guid;

                    MessagingCenter.Send(this, "EmployeeAdded", EmployeeModel);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"),
                        "Ok");

                    ClearForm();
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

        private void ClearForm()
        {
            // The gender choice is saved before the model is replaced and restored afterwards, so
            // it survives the reset. Name, identity number and address are blanked and IsStillWork
            // goes back to true.
            var genderId = EmployeeGenderId;
            EmployeeModel = new EmployeeModel(HouseGuid);
            this.FullName = string.Empty;
            this.IdentityNumber= string.Empty;
            this.Address = string.Empty;
            this.IsStillWork = true;
            this.EmployeeGenderId = genderId;
        }
    }
}
