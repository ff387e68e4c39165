/*
 * Backs the feed-in form shared by the create and detail screens. The record's fields are bindable
 * properties that read and write straight through to one FeedInModel, so the saving code can send
 * that model as it is. Both constructors resolve the feed-in and feed services and subscribe to
 * the FeedFiltered message that the feed search popup sends. They then load the feed and
 * farm-house lists on a background task. A picked feed, whether it comes from the message or from
 * binding, goes through SelectedFeed, which writes the feed's Guid and code into the model.
 * IsModelValid is the check the derived view models run before they save.
 */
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
    public class FeedInBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        /// <summary>
        /// The derived create and detail view models use this to save, edit and delete records;
        /// this class itself only calls _feedService.
        /// </summary>
        protected readonly IFeedInService _feedInService;
        protected readonly IFeedService _feedService;

        private FeedInModel _feedInModel;
        private List<FeedModel> _feedList;
        private FeedModel _selectedFeed;

        /// <summary>
        /// Create path: starts from an empty FeedInModel and passes no list position.
        /// </summary>
        public FeedInBaseViewModel(Page page) : base(page)
        {
            _feedInService = AppContainer.Resolve<IFeedInService>();
            _feedService = AppContainer.Resolve<IFeedService>();

            FeedInModel = new FeedInModel();

            // The popup opened by OnShowPopup reports the chosen feed through this message. The
            // subscription is tied to this instance and lasts until it is removed, which the
            // detail view model does after a successful update.
            MessagingCenter.Subscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered", (feedListSearchViewModel, feedModel) =>
            {
                OnFeedFiltered(feedModel);
            });

            // Runs after the constructor has returned, so the lists may still be empty or null
            // when the page first binds. Feeds load before farm houses.
            Task.Run(async () =>
            {
                //Load daftar pakan
                await LoadFeedList();

                //Load daftar kandang
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Edit path: wraps the given model and hands the list position to the base, where the list
        /// later reads it as Iterator to find the row to replace or remove.
        /// </summary>
        public FeedInBaseViewModel(Page page, FeedInModel feedInModel, int iterator) : base(page, iterator)
        {
            _feedInService = AppContainer.Resolve<IFeedInService>();
            _feedService = AppContainer.Resolve<IFeedService>();

            FeedInModel = feedInModel;

            MessagingCenter.Subscribe<FeedListSearchViewModel, FeedModel>(this, "FeedFiltered", (feedListSearchViewModel, feedModel) =>
            {
                OnFeedFiltered(feedModel);
            });

            Task.Run(async () =>
            {
                //Load daftar pakan
                await LoadFeedList();

                //Load daftar kandang
                await LoadFarmHouseAsync();

                // Restores the picker from the stored FeedGuid once feeds have loaded. If no feed
                // matches, FirstOrDefault gives null, and the SelectedFeed setter then leaves
                // FeedGuid and FeedCode as they were saved.
                if (FeedList.Count > 0)
                {
                    //Update selected feed
                    SelectedFeed = FeedList.FirstOrDefault(f => f.Guid == feedInModel.FeedGuid);
                }
            });
        }

        /// <summary>
        /// Feed In Model
        /// </summary>
        public FeedInModel FeedInModel
        {
            get
            {
                return _feedInModel;
            }
            // Swapping the model raises no change notification, so a caller that replaces it, as
            // ClearForm does, sets the field properties afterwards to refresh the bound controls.
            set
            {
                _feedInModel = value;
            }
        }

        /// <summary>
        /// FeedIn's Primary Key
        /// </summary>
        public string Guid
        {
            get
            {
                return FeedInModel.Guid;
            }
            set
            {
                FeedInModel.Guid = value;
                OnPropertyChanged("Guid");
            }
        }

        /// <summary>
        /// FK to FarmHouses table
        /// </summary>
        public override string HouseGuid
        {
            // Overrides the base HouseGuid so that, on this form, the house is stored on the
            // record itself.
            get
            {
                return FeedInModel.HouseGuid;
            }
            set
            {
                FeedInModel.HouseGuid = value;
                OnPropertyChanged("HouseGuid");
            }
        }

        /// <summary>
        /// FK to Feeds table
        /// </summary>
        public string FeedGuid
        {
            get
            {
                return FeedInModel.FeedGuid;
            }
            set
            {
                FeedInModel.FeedGuid = value;
                OnPropertyChanged("FeedGuid");
            }
        }

        /// <summary>
        /// Tanggal masuk
        /// </summary>
        public DateTime EventDate
        {
            get
            {
                return FeedInModel.EventDate;
            }
            set
            {
                FeedInModel.EventDate = value;
                OnPropertyChanged("EventDate");
            }
        }

        /// <summary>
        /// Berat dalam Kg
        /// </summary>
        public double TotalWeight
        {
            get
            {
                return FeedInModel.TotalWeight;
            }
            set
            {
                FeedInModel.TotalWeight = value;
                OnPropertyChanged("TotalWeight");
            }
        }

        /// <summary>
        /// Nomor lot
        /// </summary>
        public string LotNumber
        {
            get
            {
                return FeedInModel.LotNumber;
            }
            set
            {
                FeedInModel.LotNumber = value;
                OnPropertyChanged("LotNumber");
            }
        }

        /// <summary>
        /// Nama transporter
        /// </summary>
        public string Transporter
        {
            get
            {
                return FeedInModel.Transporter;
            }
            set
            {
                FeedInModel.Transporter = value;
                OnPropertyChanged("Transporter");
            }
        }

        /// <summary>
        /// Catatan
        /// </summary>
        public string Note
        {
            get
            {
                return FeedInModel.Note;
            }
            set
            {
                FeedInModel.Note = value;
                OnPropertyChanged("Note");
            }
        }

        /// <summary>
        /// Feed Code
        /// </summary>
        public string FeedCode
        {
            get
            {
                return FeedInModel.FeedCode;
            }
            set
            {
                FeedInModel.FeedCode = value;
                OnPropertyChanged("FeedCode");
            }
        }

        /// <summary>
        /// LoadFeedList fills this once. It stays null if that load throws, because the handled
        /// exception means nothing is assigned.
        /// </summary>
        public List<FeedModel> FeedList
        {
            get
            {
                return _feedList;
            }
            set
            {
                _feedList = value;
                OnPropertyChanged("FeedList");
            }
        }

        /// <summary>
        /// This setter is the only place where a picked feed reaches the model. A non-null value
        /// writes its Guid and FeedCode into the model; a null value only clears the selection and
        /// leaves the model's feed fields unchanged.
        /// </summary>
        public FeedModel SelectedFeed
        {
            get
            {
                return _selectedFeed;
            }
            set
            {
                _selectedFeed = value;

                if (value != null)
                {
                    FeedGuid = value.Guid;
                    FeedCode = value.FeedCode;
                }

                OnPropertyChanged("SelectedFeed");
            }
        }

        /// <summary>
        /// Show picker popup feed list
        /// </summary>
        public ICommand ShowPopupCommand
        {
            get
            {
                return new Command(OnShowPopup);
            }
        }

        /// <summary>
        /// Listen data pakan yang terpilih
        /// </summary>
        /// <param name="feedModel"></param>
        private void OnFeedFiltered(FeedModel feedModel)
        {
            SelectedFeed = feedModel;
        }

        /// <summary>
        /// Only opens the popup; the chosen feed comes back later through the FeedFiltered
        /// subscription.
        /// </summary>
        private async void OnShowPopup()
        {
            await Page.Navigation.PushPopupAsync(new FeedListSearchView(), true);
        }

        /// <summary>
        /// Checks house, then feed, then weight, and stops at the first failure after showing its
        /// dialog, so at most one message appears per attempt. Example: with a house and a feed set
        /// and TotalWeight 0, it returns false with the invalid-weight message; a weight of 12.5
        /// passes.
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

        private async Task LoadFeedList()
        {
            try
            {
                IsBusy = true;

                // Asks for skip 0 with no search key. This is the same service call that
                // FeedListViewModel makes with its paging and filter.
                FeedList = await _feedService.GetFeedsAsync(0, null);
            }
            catch(Exception e)
            {
                // Failures go to the shared handler instead of escaping the background task, and
                // finally resets IsBusy in every case.
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
