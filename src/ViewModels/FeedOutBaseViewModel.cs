/*
 * Holds the shared form state for recording feed taken out to a house. Every bindable property
 * reads and writes straight through to one FeedOutModel, and that instance is what the derived
 * view models hand to the service. Both constructors resolve the feed-out and feed services,
 * subscribe to "FeedFiltered" messages, and start a background load of the feed list. A feed is
 * chosen either from such a message or by matching an existing record's FeedGuid, and both paths
 * go through SelectedFeed, which copies the feed's Guid and code into the model. IsModelValid
 * gates saving in the subclasses.
 */
using Newtonsoft.Json;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.Feed;
using PoutryApps.Views.Feed;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedOutBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        #region Declaration
        protected readonly IFeedOutService _feedOutService;
        protected readonly IFeedService _feedService;

        private FeedOutModel _feedOutModel;
        private List<FeedModel> _feedList;
        private FeedModel _selectedFeed;
        #endregion

        #region Constructor
        public FeedOutBaseViewModel(Page page) : base(page)
        {
            _feedOutService = AppContainer.Resolve<IFeedOutService>();
            _feedService = AppContainer.Resolve<IFeedService>();
            FeedOutModel = new FeedOutModel();

            // Messages published by FeedListSearchViewModel under "FeedFiltered" carry the chosen
            // FeedModel; OnFeedFiltered assigns it to SelectedFeed, which then fills FeedGuid and
            // FeedCode.
            MessagingCenter.Subscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered", (feedListSearchViewModel, feedModel) =>
            {
                OnFeedFiltered(feedModel);
            });

            // The loads run in a background task, so the constructor returns at once. Inside the
            // task they run one after the other, and LoadFeedList finishes before
            // LoadFarmHouseAsync starts.
            Task.Run(async () =>
            {
                await LoadFeedList();
                await LoadFarmHouseAsync();
            });
        }

        public FeedOutBaseViewModel(Page page, FeedOutModel feedOutModel, int iterator) : base(page, iterator)
        {
            _feedOutService = AppContainer.Resolve<IFeedOutService>();
            _feedService = AppContainer.Resolve<IFeedService>();
            // The passed model is kept by reference, so edits made through the properties below
            // change the caller's FeedOutModel object directly.
            FeedOutModel = feedOutModel;

            MessagingCenter.Subscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered", (feedListSearchViewModel, feedModel) =>
            {
                OnFeedFiltered(feedModel);
            });

            Task.Run(async () =>
            {
                await LoadFeedList();

                if (FeedList.Count > 0)
                {
                    // Matches the record's FeedGuid against the loaded list. A match makes the
                    // setter rewrite FeedGuid and FeedCode from the list entry; no match yields
                    // null and leaves both fields as the record had them.
                    SelectedFeed = FeedList.FirstOrDefault(f => f.Guid == feedOutModel.FeedGuid);
                }
            });
        }
        #endregion

        #region Command
        public ICommand ShowPopupCommand => new Command(OnShowPopup);
        #endregion

        #region Event
        private void OnFeedFiltered(FeedModel feedModel)
        {
            SelectedFeed = feedModel;
        }

        private async void OnShowPopup()
        {
            await Page.Navigation.PushPopupAsync(new FeedListSearchView());
        }
        #endregion

        #region Property
        /// <summary>
        /// This is a plain field wrapper with no change notification, so swapping the instance does
        /// not by itself refresh bound fields; the proxy setters below raise notification per
        /// property.
        /// </summary>
        public FeedOutModel FeedOutModel
        {
            get { return _feedOutModel; }
            set { _feedOutModel = value; }
        }

        public string Guid
        {
            get { return FeedOutModel.Guid; }
            set
            {
                FeedOutModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        /// <summary>
        /// Overrides the inherited HouseGuid so the house choice is stored on the model itself and
        /// goes out with it on save.
        /// </summary>
        public override string HouseGuid
        {
            get { return FeedOutModel.HouseGuid; }
            set
            {
                FeedOutModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public string FeedGuid
        {
            get { return FeedOutModel.FeedGuid; }
            set
            {
                FeedOutModel.FeedGuid = value;
                OnPropertyChanged(nameof(FeedGuid));
            }
        }

        public DateTime EventDate
        {
            get { return FeedOutModel.EventDate; }
            set
            {
                FeedOutModel.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }

        public double TotalWeight
        {
            get { return FeedOutModel.TotalWeight; }
            set
            {
                FeedOutModel.TotalWeight = value;
                OnPropertyChanged(nameof(TotalWeight));
            }
        }

        public string Note
        {
            get { return FeedOutModel.Note; }
            set
            {
                FeedOutModel.Note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public string FeedCode
        {
            get { return FeedOutModel.FeedCode; }
            set
            {
                FeedOutModel.FeedCode = value;
                OnPropertyChanged(nameof(FeedCode));
            }
        }

        public List<FeedModel> FeedList
        {
            get { return _feedList; }
            set
            {
                _feedList = value;
                OnPropertyChanged(nameof(FeedList));
            }
        }

        public FeedModel SelectedFeed
        {
            get { return _selectedFeed; }
            set
            {
                // The backing field is always updated, but FeedGuid and FeedCode change only for a
                // non-null feed; setting null clears the selection and keeps the last copied
                // values on the model.
                _selectedFeed = value;

                if (value != null)
                {
                    FeedGuid = value.Guid;
                    FeedCode = value.FeedCode;
                }

                OnPropertyChanged(nameof(SelectedFeed));
            }
        }
        #endregion

        #region Validation
        /// <summary>
        /// The checks run in a fixed order and stop at the first failure, showing one localized
        /// dialog. For example, with no house and TotalWeight 0 only the house message appears. A
        /// weight of exactly 0 fails, as does any negative value.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(FeedGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FeedEmpty"), "Ok");
                return false;
            }

            if (TotalWeight <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidWeight"), "Ok");
                return false;
            }

            return true;
        }
        #endregion

        #region Database
        private async Task LoadFeedList()
        {
            try
            {
                IsBusy = true;

                // On failure the exception goes to the handler and FeedList keeps its earlier
                // value; IsBusy is reset in finally either way.
                FeedList = await _feedService.GetFeedsAsync(0, null);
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
