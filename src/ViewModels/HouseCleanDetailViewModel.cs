/*
 * Edits or deletes an existing house clean record that arrives together with its position in the
 * list. After the server accepts the change, it sends "HouseCleanEdited" or "HouseCleanDeleted"
 * with itself as the sender, so the list can read Iterator to find the row. It then confirms to
 * the user and navigates back. Both actions need a connection and set IsBusy while they run.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class HouseCleanDetailViewModel : HouseCleanBaseViewModel
    {
        /// <summary>
        /// iterator is the index of the record in the list's collection at the moment it was
        /// opened. The list checks this index against its bounds before using it.
        /// </summary>
        public HouseCleanDetailViewModel(Page page, HouseCleanModel houseCleanModel, int iterator) : base(page, houseCleanModel, iterator)
        {
        }
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdateAsync()
        {
            try
            {
                // The same gate as creation: validation first, then connectivity. If either fails,
                // nothing is sent and no navigation happens.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // Unlike creation, the response is not read, and the model keeps its existing
                    // Guid.
                    await _houseCleanService.EditHouseCleanAsync(HouseCleanModel);

                    //send house clean to the list, since this house clean was edited on server
                    MessagingCenter.Send(this, "HouseCleanEdited", HouseCleanModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    // Navigation back happens only after the dialog is dismissed. The list has
                    // already updated itself from the message by then.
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

        /// <summary>
        /// Deletion needs confirmation first. Declining the confirmation, having a null model or
        /// being offline all fall through to the finally block without any change.
        /// </summary>
        private async void OnDelete()
        {
            try
            {
                if (await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No")))
                {
                    if (HouseCleanModel != null && _connectionService.IsConnected)
                    {
                        IsBusy = true;
                        // The record is identified by its Guid alone. The message below still
                        // carries the full model, so the list can compare HouseGuid.
                        await _houseCleanService.DeleteHouseCleanAsync(HouseCleanModel.Guid);

                        //send house clean to the list, since this house clean was deleted on server
                        MessagingCenter.Send(this, "HouseCleanDeleted", HouseCleanModel);

                        // The success dialog reuses the same "data saved" text as editing.
                        await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                        await _navigationService.GoBackAsync();
                    }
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
