/*
 * Saves a new feed-in record from the shared form. SubmitCommand validates, sends the model to the
 * service and announces it to the list with the FeedInAdded message. It then resets the form for
 * the next entry but keeps the chosen date and farm house.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedInCreateViewModel : FeedInBaseViewModel
    {
        public FeedInCreateViewModel(Page page) : base(page)
        {
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new Command(OnCreateAsync);
            }
        }

        private async void OnCreateAsync()
        {
            try
            {
                // Validation runs before the connection check, so its dialogs appear even offline;
                // when offline, no request is made.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var newFeedInModel = await _feedInService.CreateFeedInAsync(FeedInModel);

                    //Set primary key
                    Guid = newFeedInModel.Guid;

                    // Sent after Guid is set, so the list receives the record carrying the key the
                    // service returned.
                    MessagingCenter.Send(this, "FeedInAdded", FeedInModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    ClearForm();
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

        private void ClearForm()
        {
            // The date is read before the model is replaced so the next entry keeps it. The other
            // fields are reset through their setters so the bound controls refresh.
            DateTime eventDate = EventDate;
            FeedInModel = new FeedInModel(SelectedFarmHouse.HouseGuid);

            EventDate = eventDate;
            TotalWeight = 0;
            LotNumber = string.Empty;
            Transporter = string.Empty;
            Note = string.Empty;

            // A non-null empty feed passes the SelectedFeed setter, so its Guid and FeedCode
            // overwrite the previous feed's values in the new model.
            SelectedFeed = new FeedModel();
        }
    }
}
