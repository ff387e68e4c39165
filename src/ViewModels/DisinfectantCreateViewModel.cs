/*
 * Saves a new disinfectant. After validation and a connectivity check, it creates the record
 * through the service and writes the returned guid back. It then broadcasts the model with the
 * DisinfectantAdded message, confirms with a dialog and clears the form.
 */
using Newtonsoft.Json;
using PoutryApps.Models;
using System;
using System.Text;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class DisinfectantCreateViewModel : DisinfectantBaseViewModel
    {
        public DisinfectantCreateViewModel(Page page) : base(page)
        {
        }
        #region Ui Commands

        public ICommand SubmitCommand => new Command(OnCreateAsync);

        #endregion

        #region Methods

        private async void OnCreateAsync()
        {
            try
            {
                // When offline, the method ends after validation without saving or showing a
                // message.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var response = await _disinfectantService.CreateDisinfectantAsync(DisinfectantModel);

                    Guid = response.Guid;

                    MessagingCenter.Send(this, "DisinfectantAdded", DisinfectantModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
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
            // A fresh model is assigned first. Each property is then set to empty so that its
            // change notification refreshes the bound fields, since replacing the model alone
            // raises none.
            DisinfectantModel = new DisinfectantModel();
            DisinfectantName = string.Empty;
            MainIngredient = string.Empty;
            Concentration = string.Empty;
            Company = string.Empty;
        }
        #endregion
    }
}
