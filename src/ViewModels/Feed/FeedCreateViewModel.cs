/*
 * Create screen for a feed. It validates the inherited form, posts _feedModel to the feed service
 * and announces it as "FeedAdded" for the search list. It then resets the form for the next entry.
 */
using PoutryApps.Models;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed
{
    public class FeedCreateViewModel : FeedBaseViewModel
    {
        #region Constructor
        public FeedCreateViewModel(Page page) : base(page)
        {
        }
        #endregion

        #region Commands
        public ICommand CancelCommand
        {
            get
            {
                return new Command(OnCancel);
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new Command(OnCreate);
            }
        }
        #endregion

        #region Command Handler
        private void OnCancel()
        {
            Page.Navigation.PopPopupAsync();
        }

        /// <summary>
        /// When offline after validation, nothing is sent and no dialog appears; IsBusy is only set
        /// once the request is about to go out.
        /// </summary>
        private async void OnCreate()
        {
            try
            {
                bool isValid = await IsModelValid();

                if (isValid && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    var feed = await _feedService.CreateFeedAsync(_feedModel);
                    // The server-assigned Guid is copied into the model before it is broadcast, so
                    // receivers get the saved identity.
                    Guid = feed.Guid;

                    MessagingCenter.Send(this, "FeedAdded", _feedModel);

                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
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
        /// <summary>
        /// A fresh FeedModel is made first so the instance already sent with "FeedAdded" is not
        /// changed by later edits; the setters then raise change notices so the bound fields clear.
        /// </summary>
        private void ClearForm()
        {
            _feedModel = new FeedModel();
            FeedCode = string.Empty;
            FeedName = string.Empty;
            SelectedFeedSupplier = new FeedSupplierModel();
        }
        #endregion
    }
}
