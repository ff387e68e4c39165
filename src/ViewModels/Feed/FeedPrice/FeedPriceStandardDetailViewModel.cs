/*
 * Edits or deletes one feed price standard already shown in the list; the model and its list
 * position come in through the base constructor. Both commands first validate or ask for
 * confirmation, act only when a connection exists, and call the service. They then broadcast the
 * model through MessagingCenter, so the list page can replace or remove the entry at Iterator, and
 * finally go back.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed.FeedPrice
{
    public class FeedPriceStandardDetailViewModel : FeedPriceStandardBaseViewModel
    {
        public FeedPriceStandardDetailViewModel(Page page, FeedPriceStandardModel feedPriceStandardModel, int iterator) : base(page, feedPriceStandardModel, iterator)
        {
        }
        public ICommand SubmitCommand => new Command(OnUpdate);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdate()
        {
            try
            {
                // Validation runs before IsBusy is set. An invalid model or a missing connection
                // ends the method with no save, no message and no navigation.
                var isValid = await IsModelValid();

                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedPriceStandardService.UpdateFeedPriceStandardAsync(_feedPriceStandard);
                    // Sent only after the service call returns, so a failed update leaves the list
                    // unchanged.
                    MessagingCenter.Send(this, "FeedPriceStandardEdited", (_feedPriceStandard));
                    MessagingCenter.Unsubscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered");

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
        /// <summary>
        /// Declining the confirmation, or having no connection, leaves the standard in place and
        /// keeps the user on this page.
        /// </summary>
        private async void OnDelete()
        {
            try
            {
                var confirm = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                if (confirm && _feedPriceStandard != null && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    await _feedPriceStandardService.DeleteFeedPriceStandardAsync(_feedPriceStandard.Guid);
                    MessagingCenter.Send(this, "FeedPriceStandardDeleted", (_feedPriceStandard));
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
