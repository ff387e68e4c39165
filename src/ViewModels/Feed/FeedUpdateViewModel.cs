/*
 * Edit screen for an existing feed, built on the base constructor that wraps the passed FeedModel,
 * locks CDN feeds and preselects the stored supplier. Saving sends the edited model to the service
 * and broadcasts "FeedEdited". Deleting asks for confirmation, deletes by Guid and broadcasts
 * "FeedDeleted". Both return to the previous page on success.
 */
using PoutryApps.Models;
using PoutryApps.ViewModels.FeedSupplier;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed
{
    public class FeedUpdateViewModel : FeedBaseViewModel
    {
        #region Constructor
        public FeedUpdateViewModel(Page page, FeedModel feedModel, int iterator)
            : base(page, feedModel, iterator)
        {

        }
        #endregion

        #region Commands
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(OnUpdate);
            }
        }



        public ICommand DeleteCommand
        {
            get
            {
                return new Command(OnDelete);
            }
        }
        #endregion

        #region Command Handlers
        /// <summary>
        /// Validation dialogs come from IsModelValid; when offline after validation, nothing is
        /// sent and the page stays open.
        /// </summary>
        private async void OnUpdate()
        {
            try
            {
                bool isValid = await IsModelValid();

                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedService.UpdateFeedAsync(_feedModel);
                    MessagingCenter.Send(this, "FeedEdited", _feedModel);
                    // Stops this instance from receiving "FeedSupplierAdded" before the page is
                    // left.
                    MessagingCenter.Unsubscribe<FeedSupplierCreateViewModel, FeedSupplierModel>(this, "FeedSupplierAdded");

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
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
                // Declining the confirmation, or being offline, leaves the feed in place and sends
                // no message.
                bool isConfirmDelete = await _dialogService.ConfirmDialog(
                    _languageService.GetString("str_DeleteConfirmation"), 
                    _languageService.GetString("str_Yes"), 
                    _languageService.GetString("str_No"));

                if (isConfirmDelete && _feedModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedService.DeleteFeedAsync(_feedModel.Guid);
                    MessagingCenter.Send(this, "FeedDeleted", _feedModel);

                    // The success dialog reuses the str_DataSaved text.
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
        #endregion
    }
}
