/*
 * Holds the form for a feed price standard: a FeedPriceStandardModel that the wrapper properties
 * read and write through, stamped with the farm Guid from settings. A feed is chosen either from
 * FeedList, loaded in the background with the first unfiltered page, or from the search popup,
 * which answers with a "FeedFiltered" message. Setting SelectedFeed copies the feed's Guid and
 * code into the model. IsModelValid requires a feed and a positive price before subclasses save.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.Feed;
using PoutryApps.Views.Feed;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed.FeedPrice
{
    public class FeedPriceStandardBaseViewModel : BaseViewModel,
        IModelValidation
    {
        #region Services
        protected readonly IFeedPriceStandardService _feedPriceStandardService;
        protected readonly IFeedService _feedService;
        private readonly ISettingService _settingService;
        #endregion

        #region Models
        /// <summary>
        /// Shared with subclasses, which send it to the service and may replace it; every wrapper
        /// property follows the current instance.
        /// </summary>
        protected FeedPriceStandardModel _feedPriceStandard;
        private List<FeedModel> _feedList;
        private FeedModel _selectedFeed;
        #endregion

        #region Constructor
        public FeedPriceStandardBaseViewModel(Page page) : base(page)
        {
            _feedPriceStandardService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedPriceStandardService>();

            _feedService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedService>();

            _settingService = PoutryApps.Builders.AppContainer.Resolve<
                ISettingService>();

            FeedPriceStandard = new FeedPriceStandardModel();
            // Every new standard is assigned to the farm currently set in the app settings.
            FeedPriceStandard.FarmGuid = _settingService.FarmGuidSetting;

            // Only FeedListSearchViewModel senders of "FeedFiltered" reach this handler, which
            // selects the feed that was picked.
            MessagingCenter.Subscribe<FeedListSearchViewModel, FeedModel>(
                this, "FeedFiltered",
                (feedListSearchViewModel, feedModel) =>
                {
                    OnFeedFiltered(feedModel);
                });

            Task.Run(async () =>
            {
                await LoadFeedList();
            });
        }

        /// <summary>
        /// Edit path: wraps the caller's model, and its FarmGuid is overwritten with the current
        /// farm setting even if it held another farm.
        /// </summary>
        public FeedPriceStandardBaseViewModel(Page page, FeedPriceStandardModel feedPriceStandardModel, int iterator) : base(page, iterator)
        {
            _feedPriceStandardService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedPriceStandardService>();

            _feedService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedService>();

            _settingService = PoutryApps.Builders.AppContainer.Resolve<
                ISettingService>();

            FeedPriceStandard = feedPriceStandardModel;
            FeedPriceStandard.FarmGuid = _settingService.FarmGuidSetting;

            MessagingCenter.Subscribe<FeedListSearchViewModel, FeedModel>(
                this, "FeedFiltered",
                (feedListSearchViewModel, feedModel) =>
                {
                    OnFeedFiltered(feedModel);
                });

            Task.Run(async () =>
            {
                await LoadFeedList();
            });
        }
        #endregion

        #region Properties
        /// <summary>
        /// Setting this raises no change notice, so bound views see a new model only when the
        /// wrapper properties next notify.
        /// </summary>
        public FeedPriceStandardModel FeedPriceStandard
        {
            get
            {
                return _feedPriceStandard;
            }
            set
            {
                _feedPriceStandard = value;
            }
        }

        public string FarmGuid
        {
            get
            {
                return _feedPriceStandard.FarmGuid;
            }
            set
            {
                _feedPriceStandard.FarmGuid = value;
                OnPropertyChanged(nameof(FarmGuid));
            }
        }

        public string FeedGuid
        {
            get
            {
                return _feedPriceStandard.FeedGuid;
            }
            set
            {
                _feedPriceStandard.FeedGuid = value;
                OnPropertyChanged(nameof(FeedGuid));
            }
        }

        public string FeedCode
        {
            get
            {
                return _feedPriceStandard.FeedCode;
            }
            set
            {
                _feedPriceStandard.FeedCode = value;
                OnPropertyChanged(nameof(FeedCode));
            }
        }

        public decimal FeedPrice
        {
            get
            {
                return _feedPriceStandard.FeedPrice;
            }
            set
            {
                _feedPriceStandard.FeedPrice = value;
                OnPropertyChanged(nameof(FeedPrice));
            }
        }

        public List<FeedModel> FeedList
        {
            get
            {
                return _feedList;
            }
            set
            {
                _feedList = value;
                OnPropertyChanged(nameof(FeedList));
            }
        }

        public FeedModel SelectedFeed
        {
            get
            {
                return _selectedFeed;
            }
            set
            {
                _selectedFeed = value;
                // Null leaves FeedGuid and FeedCode as they were, so a previously chosen feed
                // still passes validation. The SelectedFeed notice is raised only after FeedGuid
                // and FeedCode have been updated.
                if (value != null)
                {
                    FeedGuid = value.Guid;
                    FeedCode = value.FeedCode;
                }
                OnPropertyChanged(nameof(SelectedFeed));
            }
        }
        #endregion

        #region Event Handler
        private void OnFeedFiltered(FeedModel feedModel)
        {
            SelectedFeed = feedModel;
        }
        #endregion

        #region Commands
        public ICommand ShowPopupCommand
        {
            get
            {
                return new Command(OnShowPopup);
            }
        }
        #endregion

        #region Command Handlers
        /// <summary>
        /// Opens FeedListSearchView; its OK button sends the choice back through "FeedFiltered".
        /// </summary>
        private async void OnShowPopup()
        {
            await Page.Navigation.PushPopupAsync(new FeedListSearchView());
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fetches only the first page (skip 0, no search key) and replaces FeedList whole. There
        /// is no connectivity check here, so offline failures go to the exception handler.
        /// </summary>
        private async Task LoadFeedList()
        {
            try
            {
                IsBusy = true;

                List<FeedModel> feedModels = await _feedService.GetFeedsAsync(0, null);
                FeedList = feedModels;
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

        #region Model Validator
        /// <summary>
        /// Checks stop at the first failure and show one dialog. The price must be strictly
        /// positive: 0.00 is rejected and 0.01 passes. FarmGuid and FeedCode are not checked.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(FeedGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                    _languageService.GetString("str_FeedEmpty"), "Ok");

                return false;
            }

            if (FeedPrice <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                    _languageService.GetString("str_InvalidFeedPrice"), "Ok");

                return false;
            }
            return true;
        }
        #endregion
    }
}
