/*
 * Saves changes to, or deletes, one disinfectant lot that was set up through the base edit
 * constructor. It then sends DisinfectantLotEdited or DisinfectantLotDeleted with itself as the
 * sender, so the list can use its Iterator to find the row, and returns to the previous page.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Edits or deletes one disinfectant lot; Iterator is its row in the list it was opened from.
    /// </summary>
    public class DisinfectantLotDetailViewModel : DisinfectantLotBaseViewModel
    {
        public DisinfectantLotDetailViewModel(Page page, DisinfectantLotModel disinfectantLotModel, int iterator) : base(page, disinfectantLotModel, iterator)
        {
        }

        #region Commands
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);
        #endregion

        #region Methods
        private async void OnUpdateAsync()
        {
            try
            {
                // An invalid form shows the base class's message; a valid form while offline does
                // nothing.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // The whole edited model, a copy when opened from the list, is sent. The
                    // list's own row is replaced only when the message arrives after this call
                    // succeeds.
                    await _disinfectantLotService.EditDisinfectantLotAsync(DisinfectantLotModel);

                    MessagingCenter.Send(this, "DisinfectantLotEdited", DisinfectantLotModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                                                    _languageService.GetString("str_DataSaved"), "Ok");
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
                // The question comes first, so the user is asked even when offline; answering No
                // ends the method without a message.
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"),
                                                       _languageService.GetString("str_Yes"),
                                                       _languageService.GetString("str_No"))
                    && DisinfectantLotModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Only the Guid is sent for deletion; the list removes its row by Iterator,
                    // not by matching this model.
                    await _disinfectantLotService.DeleteDisinfectantLotAsync(DisinfectantLotModel.Guid);

                    MessagingCenter.Send(this, "DisinfectantLotDeleted", DisinfectantLotModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                                                    _languageService.GetString("str_DataSaved"), "Ok");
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
