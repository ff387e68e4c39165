/*
 * Edits or deletes an existing feed-in record opened from the list. The model and the row position
 * it was opened at come in through the base constructor. After a successful update or delete, the
 * record is announced with FeedInEdited or FeedInDeleted, which the list applies at that position,
 * and the page navigates back.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.ViewModels.Feed;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedInDetailViewModel : FeedInBaseViewModel
    {
        public FeedInDetailViewModel(Page page, FeedInModel feedInModel, int iterator)
            : base(page, feedInModel, iterator)
        {
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new Command(OnUpdateAsync);
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new Command(OnDelete);
            }
        }

        private async void OnUpdateAsync()
        {
            try
            {
                // Offline, the update is skipped after validation passes, with no dialog shown.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    await _feedInService.EditFeedInAsync(FeedInModel);

                    MessagingCenter.Send(this, "FeedInEdited", FeedInModel);
                    // Removes this instance's FeedFiltered subscription before the page is left,
                    // so later feed picks no longer reach it.
                    MessagingCenter.Unsubscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered");

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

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

        /// <summary>
        /// The confirmation comes first. Declining returns before IsBusy is set, although finally
        /// still sets it to false.
        /// </summary>
        private async void OnDelete()
        {
            try
            {
                //Confirm
                bool confirmation = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                //No
                if (!confirmation)
                    return;

                //Yes
                if (FeedInModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Deletes by primary key only. The whole model is sent afterwards so the list
                    // can check its HouseGuid before removing the row.
                    await _feedInService.DeleteFeedInAsync(FeedInModel.Guid);

                    MessagingCenter.Send(this, "FeedInDeleted", FeedInModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();
                }
            }
            catch(Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
