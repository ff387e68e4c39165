/*
 * Creates new feed-out records. When validation passes and the device is connected, it saves the
 * model, stores the returned Guid, announces the record with "FeedOutAdded" and resets the form
 * for the next entry.
 */
using PoutryApps.Models;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedOutCreateViewModel : FeedOutBaseViewModel
    {
        public FeedOutCreateViewModel(Page page) : base(page)
        {
        }

        #region Command
        public ICommand SubmitCommand => new Command(OnCreateAsync);

        private async void OnCreateAsync()
        {
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // The Guid from the service is written into FeedOutModel before the message is
                    // sent, so subscribers receive the stored identifier.
                    Guid = (await _feedOutService.CreateFeedOutAsync(FeedOutModel)).Guid;

                    MessagingCenter.Send(this, "FeedOutAdded", FeedOutModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");
                    ClearForm();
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

        private void ClearForm()
        {
            var eventDate = EventDate;

            // Replacing the instance leaves the object just sent untouched by the resets below.
            // EventDate is carried over so that consecutive entries keep the same date.
            FeedOutModel = new FeedOutModel(SelectedFarmHouse.HouseGuid);
            EventDate = eventDate;
            TotalWeight = 0;
            Note = string.Empty;
            SelectedFeed = new FeedModel();
        }
        #endregion
    }
}
