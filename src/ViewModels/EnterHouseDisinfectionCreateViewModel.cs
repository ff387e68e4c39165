/*
 * Create screen for an enter-house disinfection record. The submit command validates the model,
 * saves it through the service, and copies the returned Guid into the model. It then broadcasts
 * the model as EnterHouseDisinfectionAdded so a list view model can insert it, shows a
 * confirmation and navigates back.
 */
using PoutryApps.Models;
using PoutryApps.Views;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class EnterHouseDisinfectionCreateViewModel : EnterHouseDisinfectionBaseViewModel
    {
        public EnterHouseDisinfectionCreateViewModel(Page page) : base(page)
        {
        }

        /// <summary>
        /// A new Command is built each time this property is read.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                // Validation runs first and shows its own dialog. When there is no connection
                // nothing further happens and no message is shown.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var enterHouseDisinfection = await _enterHouseDisinfectionService.CreateEnterHouseDisinfectionAsync(EnterHouseDisinfectionModel);
                    // The Guid is set before the message is sent, so subscribers receive the model
                    // with the Guid returned by the service.
                    Guid = enterHouseDisinfection.Guid;

                    MessagingCenter.Send<EnterHouseDisinfectionCreateViewModel, EnterHouseDisinfectionModel>(this, "EnterHouseDisinfectionAdded", EnterHouseDisinfectionModel);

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
