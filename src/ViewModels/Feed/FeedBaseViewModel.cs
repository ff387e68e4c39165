/*
 * Holds the editable state of one feed for the create and update screens, backed by a single
 * FeedModel that every feed property reads and writes through. On construction it resolves the
 * feed and supplier services, subscribes to supplier-created messages and starts loading suppliers
 * in the background. Choosing a supplier copies its Guid and name into the feed, and a supplier
 * created in the popup is appended to the list and selected. Subclasses call IsModelValid before
 * they pass _feedModel to the feed service.
 */
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.FeedSupplier;
using PoutryApps.Views.FeedSupplier;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Feed
{
    public class FeedBaseViewModel : BaseViewModel,
        IModelValidation
    {
        #region Services
        protected readonly IFeedSupplierService _feedSupplierService;
        protected readonly IFeedService _feedService;
        #endregion

        #region Models
        private ObservableCollection<FeedSupplierModel> _feedSuppliers;
        private FeedSupplierModel _selectedFeedSupplier;
        /// <summary>
        /// Shared with subclasses, which send it to the feed service and may replace it; replacing
        /// it switches the object behind FeedCode, FeedName, Guid and the supplier properties.
        /// </summary>
        protected FeedModel _feedModel;
        /// <summary>
        /// Backs IsReadOnly and IsVisible; the first constructor never sets these, so a create form
        /// starts editable but with IsVisible false.
        /// </summary>
        private bool _isReaddOnly;
        private bool _isVisible;
        #endregion

        #region Constructor

        /// <summary>
        /// Create path: starts from a new, empty FeedModel.
        /// </summary>
        public FeedBaseViewModel(Page page) : base(page)
        {
            _feedSupplierService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedSupplierService>();

            _feedService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedService>();

            _feedModel = new FeedModel();

            // The subscription is keyed by sender type and message name, so only
            // FeedSupplierCreateViewModel instances sending "FeedSupplierAdded" reach this
            // handler.
            MessagingCenter.Subscribe<FeedSupplierCreateViewModel, FeedSupplierModel>
                (this, "FeedSupplierAdded", (feedSupplierCreateViewModel, feedSupplierModel) =>
                {
                    OnFeedSupplierAdded(feedSupplierModel);
                });

            // Loading is started without being awaited, so the constructor returns before
            // suppliers arrive and FeedSuppliers stays null until then.
            Task.Run(async () =>
            {
                await LoadFeedSuppliers();
            });
        }

        /// <summary>
        /// Edit path: wraps the caller's FeedModel, so edits change that same object even before
        /// any save.
        /// </summary>
        public FeedBaseViewModel(Page page, FeedModel feedModel, int iterator) : base(page, iterator)
        {
            _feedSupplierService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedSupplierService>();

            _feedService = PoutryApps.Builders.AppContainer.Resolve<
                IFeedService>();

            _feedModel = feedModel;
            // A CDN feed (IsCDN true) gives IsReadOnly true and IsVisible false; any other value
            // leaves the form editable and visible.
            _isReaddOnly = feedModel.IsCDN == true ? true : false;
            _isVisible = feedModel.IsCDN == true ? false : true;

            MessagingCenter.Subscribe<FeedSupplierCreateViewModel, FeedSupplierModel>
                (this, "FeedSupplierAdded", (feedSupplierCreateViewModel, feedSupplierModel) =>
                {
                    OnFeedSupplierAdded(feedSupplierModel);
                });

            // LoadFeedSuppliers then preselects the supplier already stored on this feed by its
            // Guid.
            Task.Run(async () =>
            {
                await LoadFeedSuppliers();
            });
        }
        #endregion

        #region Commands
        public ICommand ShowPopupCommand
        {
            get
            {
                // A new Command is built on every read of the property.
                return new Command(OnShowPopup);
            }
        }
        #endregion

        #region Command Handler
        private async void OnShowPopup()
        {
            await Page.Navigation.PushPopupAsync(new FeedSupplierCreateView());
        }

        /// <summary>
        /// Runs when the supplier popup reports a new supplier. Creates the list if suppliers have
        /// not loaded yet, appends, then replaces the collection with a copy so PropertyChanged for
        /// FeedSuppliers fires and bound pickers rebuild their items before the new supplier is
        /// selected.
        /// </summary>
        private void OnFeedSupplierAdded(FeedSupplierModel feedSupplierModel)
        {
            if (FeedSuppliers == null)
            {
                FeedSuppliers = new ObservableCollection<FeedSupplierModel>();
            }
            FeedSuppliers.Add(feedSupplierModel);
            FeedSuppliers = new ObservableCollection<FeedSupplierModel>(FeedSuppliers.ToList());

            // Selecting it also writes its Guid and name into the feed, which satisfies the
            // supplier check in IsModelValid.
            SelectedFeedSupplier = feedSupplierModel;
        }
        #endregion

        #region Model Validation
        /// <summary>
        /// Checks run in order and stop at the first failure, showing one localized dialog: an
        /// empty FeedCode is reported before a missing supplier. FeedName is not checked.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(FeedCode))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                    _languageService.GetString("str_FeedCodeRequired"), "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(FeedSupplierGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                    _languageService.GetString("str_FeedSupplierNotSelected"),
                    "Ok");
                return false;
            }
            return true;
        }
        #endregion

        #region Properties
        public ObservableCollection<FeedSupplierModel> FeedSuppliers
        {
            get
            {
                return _feedSuppliers;
            }
            set
            {
                _feedSuppliers = value;
                OnPropertyChanged(nameof(FeedSuppliers));
            }
        }

        public FeedSupplierModel SelectedFeedSupplier
        {
            get
            {
                return _selectedFeedSupplier;
            }
            set
            {
                _selectedFeedSupplier = value;
                OnPropertyChanged(nameof(SelectedFeedSupplier));

                // Writes through to the feed: a supplier copies its Guid and name, while null
                // clears both to empty, which makes IsModelValid fail.
                if (value != null)
                {
                    FeedSupplierGuid = value.Guid;
                    FeedSuppilerName = value.FeedSupplierName;
                }
                else
                {
                    FeedSupplierGuid = string.Empty;
                    FeedSuppilerName = string.Empty;
                }
            }
        }

        /// <summary>
        /// Reads and writes _feedModel directly, so the value follows whichever FeedModel is
        /// current.
        /// </summary>
        public string FeedSupplierGuid
        {
            get
            {
                return _feedModel.FeedSupplierGuid;
            }
            set
            {
                _feedModel.FeedSupplierGuid = value;
                OnPropertyChanged(nameof(FeedSupplierGuid));
            }
        }

        public string FeedSuppilerName
        {
            get
            {
                return _feedModel.FeedSuppilerName;
            }
            set
            {
                _feedModel.FeedSuppilerName = value;
                OnPropertyChanged(nameof(FeedSuppilerName));
            }
        }

        public string FeedCode
        {
            get
            {
                return _feedModel.FeedCode;
            }
            set
            {
                _feedModel.FeedCode = value;
                OnPropertyChanged(nameof(FeedCode));
            }
        }

        public string FeedName
        {
            get
            {
                return _feedModel.FeedName;
            }
            set
            {
                _feedModel.FeedName = value;
                OnPropertyChanged(nameof(FeedName));
            }
        }

        public string Guid
        {
            get
            {
                return _feedModel.Guid;
            }
            set
            {
                _feedModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return _isReaddOnly;
            }
            set
            {
                _isReaddOnly = value;
                OnPropertyChanged(nameof(IsReadOnly));
            }
        }

        public bool IsVisible
        {
            get
            {
                return _isVisible;
            }
            set
            {
                _isVisible = value;
                OnPropertyChanged(nameof(IsVisible));
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Fetches all suppliers when online and reselects the feed's current supplier by Guid.
        /// Offline, FeedSuppliers keeps its previous value and nothing is selected.
        /// </summary>
        public async Task LoadFeedSuppliers()
        {
            try
            {
                IsBusy = true;

                if (_connectionService.IsConnected)
                {
                    var feedSuppliers = await _feedSupplierService.GetFeedSuppliersAsync();
                    FeedSuppliers = new ObservableCollection<FeedSupplierModel>(feedSuppliers);


                    // With an empty result nothing is selected and the feed's supplier fields are
                    // left untouched.
                    if (FeedSuppliers.Count > 0)
                    {
                        // Example: editing a feed whose FeedSupplierGuid matches the second
                        // supplier selects that supplier. With no match, a new FeedSupplierModel
                        // is selected instead, and its Guid and name overwrite the supplier stored
                        // on the feed.
                        FeedSupplierModel feedSupplierModel = FeedSuppliers.FirstOrDefault(x => x.Guid == FeedSupplierGuid);

                        if (feedSupplierModel != null)
                        {
                            SelectedFeedSupplier = feedSupplierModel;
                        }
                        else
                        {
                            SelectedFeedSupplier = new FeedSupplierModel();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Failures go to the shared handler; IsBusy is cleared in finally either way.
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
