/*
 * Edits or deletes an existing feed-out record passed in with its iterator, using the base
 * constructor that preselects the record's feed. Both actions require a connection, publish a
 * message ("FeedOutEdited" or "FeedOutDeleted") carrying the model, show a success dialog and
 * navigate back. Errors go to the exception handler, and IsBusy is reset in finally.
 */
using PoutryApps.Models;
using PoutryApps.ViewModels.Feed;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedOutDetailViewModel : FeedOutBaseViewModel
    {
        public FeedOutDetailViewModel(Page page, Models.FeedOutModel feedOutModel, int iterator) : base(page, feedOutModel, iterator)
        {
        }

        #region Command
        public ICommand SubmitCommand => new Command(OnUpdateAsync);
        public ICommand DeleteCommand => new Command(OnDelete);

        private async void OnUpdateAsync()
        {
            try
            {
                // When validation fails or the device is offline the block is skipped, so nothing
                // is saved and the page stays open.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedOutService.EditFeedOutAsync(FeedOutModel);

                    MessagingCenter.Send(this, "FeedOutEdited", FeedOutModel);
                    // Unsubscribing stops later "FeedFiltered" messages from changing this
                    // instance's selection after it leaves the screen.
                    MessagingCenter.Unsubscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered");
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception exception)
            {
                await _exceptionHandlerService.HandleException(exception);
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
                // The user must confirm first; answering no skips the service call and leaves the
                // page open.
                bool delete = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                if (delete && FeedOutModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedOutService.DeleteFeedOutAsync(FeedOutModel.Guid);

                    MessagingCenter.Send(this, "FeedOutDeleted", FeedOutModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception exception)
            {
                await _exceptionHandlerService.HandleException(exception);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
