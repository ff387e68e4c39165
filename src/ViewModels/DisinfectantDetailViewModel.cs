/*
 * Edits or deletes one existing disinfectant, handed in together with its iterator. Update
 * validates, saves through the service, broadcasts DisinfectantEdited with the model, confirms and
 * navigates back. Delete asks for confirmation first, deletes by guid, broadcasts
 * DisinfectantDeleted and navigates back. Both messages carry this view model as the sender.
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
    public class DisinfectantDetailViewModel : DisinfectantBaseViewModel
    {
        public DisinfectantDetailViewModel(Page page, DisinfectantModel disinfectantModel, int iterator) : base(page, disinfectantModel, iterator)
        {
        }

        #region Ui Commands

        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        #endregion


        #region Methods

        private async void OnUpdateAsync()
        {
            try
            {
                // The edited message is sent only after the service call returns, so a failed save
                // goes to the exception handler without notifying listeners.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _disinfectantService.EditDisinfectantAsync(DisinfectantModel);

                    MessagingCenter.Send(this, "DisinfectantEdited", DisinfectantModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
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

                // The confirmation dialog is awaited first, and then a model must exist and the
                // device must be online. Declining skips everything without a message.
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"),
                                                _languageService.GetString("str_Yes"),
                                                _languageService.GetString("str_No"))
                            && DisinfectantModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _disinfectantService.DeleteDisinfectantAsync(DisinfectantModel.Guid);

                    MessagingCenter.Send(this, "DisinfectantDeleted", DisinfectantModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    // Navigation back waits until the awaited success dialog has been dismissed.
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
        #endregion

    }
}
