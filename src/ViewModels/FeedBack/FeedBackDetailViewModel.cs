/*
 * Updates or deletes an existing feedback record opened from the list; its model is a clone, and
 * its index comes in through the base constructor. After a successful service call it broadcasts
 * FeedBackEdited or FeedBackDeleted with itself as sender, so the list can use its Iterator to
 * find the row. It then goes back.
 */
using System;
using System.Windows.Input;
using PoutryApps.Models;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.FeedBack
{
    public class FeedBackDetailViewModel : FeedBackBaseViewModel
    {
        public FeedBackDetailViewModel(Page page, FeedBackModel feedBackModel, int iterator) : base(page, feedBackModel, iterator)
        {
        }
        public ICommand SubmitCommand => new Command(OnUpdate);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdate()
        {
            try
            {
                var isValid = await IsModelValid();

                // An invalid form or a missing connection ends here without saving or leaving the
                // page.
                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedBackService.UpdateFeedBackAsync(_feedBack);
                    MessagingCenter.Send(this, "FeedBackEdited", (_feedBack));

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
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
                var confirm = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                // Declining the confirmation keeps the record and stays on the page. The dialog
                // shown after a deletion reuses the data-saved text.
                if (confirm && _feedBack != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _feedBackService.DeleteFeedBackAsync(_feedBack.Guid);
                    MessagingCenter.Send(this, "FeedBackDeleted", (_feedBack));
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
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
