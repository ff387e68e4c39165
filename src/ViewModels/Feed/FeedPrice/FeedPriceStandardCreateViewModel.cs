/*
 * Create screen for a feed price standard. It validates the inherited form, saves it through the
 * service, copies the server's Guid and creation date back, announces the model as
 * "FeedPriceStandardAdded" and resets the form.
 */
using PoutryApps.Models;
using PoutryApps.Views.Feed;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed.FeedPrice
{
    public class FeedPriceStandardCreateViewModel : FeedPriceStandardBaseViewModel
    {
        #region Constructor
        public FeedPriceStandardCreateViewModel(Page page) : base(page)
        {
        }
        #endregion

        #region Commands
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(OnCreate);
            }
        }
        #endregion

        #region Command Handler
        private async void OnCreate()
        {
            try
            {
                bool isValid = await IsModelValid();

                // When offline after validation, nothing is sent and no dialog appears.
                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var result = await _feedPriceStandardService.CreateFeedPriceStandardAsync(_feedPriceStandard);
                    _feedPriceStandard.Guid = result.Guid;
                    _feedPriceStandard.CreatedDate = result.CreatedDate;

                    MessagingCenter.Send(this, "FeedPriceStandardAdded",
                        _feedPriceStandard);

                    await _dialogService.ShowDialog(
                        _languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_DataSaved"), "Ok");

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
        #endregion

        #region Methods
        private void ClearForm()
        {
            // The argument reads FarmGuid from the old model before it is replaced, so the farm
            // carries over. A zero price and an empty FeedModel make the new form fail validation
            // until a feed and a price are entered, and the instance already sent is left
            // untouched.
            _feedPriceStandard = new FeedPriceStandardModel(FarmGuid);
            FeedPrice = 0.00M;
            SelectedFeed = new FeedModel();
        }
        #endregion
    }
}
