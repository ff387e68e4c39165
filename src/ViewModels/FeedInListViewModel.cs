/*
 * Shows the feed-in records of the selected farm house and keeps that list in step with the create
 * and detail screens. The constructor subscribes to FeedInAdded, FeedInEdited and FeedInDeleted.
 * On a background task it then loads farm houses, attaches the reload handler for house changes
 * and runs the first load. Incoming messages patch the local collection using HouseGuid and the
 * row position given to the detail screen, instead of fetching again; a null list falls back to a
 * full refresh. Selecting a row opens the detail screen at that position.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class FeedInListViewModel : PoutryAppViewModel
    {
        private readonly IFeedInService _feedInService;
        private string _selectedHouseGuid;
        private ObservableCollection<FeedInModel> _feedInList;
        private FeedInModel _selectedFeedIn;

        public FeedInListViewModel(Page page) : base(page)
        {
            _feedInService = AppContainer.Resolve<IFeedInService>();

            MessagingCenter.Subscribe<FeedInCreateViewModel, FeedInModel>(this, "FeedInAdded", (feedInViewModel, feedInModel) =>
            {
                OnFeedInAdded(feedInModel);
            });

            MessagingCenter.Subscribe<FeedInDetailViewModel, FeedInModel>(this, "FeedInEdited", (feedInViewModel, feedInModel) =>
            {
                OnFeedInEdited(feedInViewModel, feedInModel);
            });

            MessagingCenter.Subscribe<FeedInDetailViewModel, FeedInModel>(this, "FeedInDeleted", (feedInViewModel, feedInModel) =>
            {
                OnFeedInDeleted(feedInViewModel, feedInModel);
            });

            // The selection handler is attached only after LoadFarmHouseAsync finishes, so house
            // selections raised during that load do not call OnRefresh.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();

                //Check for farm house selection change
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;

                await OnStartup();
            });
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        #region Public Properties

        public ObservableCollection<FeedInModel> FeedInList
        {
            get
            {
                return _feedInList;
            }
            set
            {
                _feedInList = value;
                OnPropertyChanged("FeedInList");
            }
        }

        /// <summary>
        /// Toolbar item add command
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new Command(OnAddCommand);
            }
        }

        /// <summary>
        /// Toolbar item refresh command
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(OnRefresh);
            }
        }

        /// <summary>
        /// Holds the selected house locally, without change notification. LoadListData reads it,
        /// and each message handler compares incoming records against it.
        /// </summary>
        public override string HouseGuid
        {
            get
            {
                return _selectedHouseGuid;
            }
            set
            {
                _selectedHouseGuid = value;
            }
        }

        /// <summary>
        /// Feed In model yang sedang dipilih
        /// </summary>
        public FeedInModel SelectedFeedIn
        {
            get
            {
                return _selectedFeedIn;
            }
            set
            {
                _selectedFeedIn = value;
                OnPropertyChanged("SelectedFeedIn");

                // Any non-null selection opens the detail screen. OnItemSelected then sets this
                // back to null, which passes through here without navigating.
                if(value != null)
                {
                    OnItemSelected();
                }
            }
        }

        #endregion Public Properties

        #region Private Methods

        private async void OnAddCommand()
        {
            // Ignored while IsBusy is set.
            if (IsBusy)
                return;

            FeedInCreateView feedInCreatePage = new FeedInCreateView();
            await _navigationService.NavigateToAsync(Page, feedInCreatePage);
        }

        private void OnFeedInAdded(FeedInModel feedInModel)
        {
            //Bukan di kandang ini
            if (feedInModel.HouseGuid != this.HouseGuid)
                return;

            if(this.FeedInList == null)
            {
                OnRefresh();
                return;
            }

            // Example: the list holds records dated the 5th and the 3rd, and a new one dated the
            // 4th is appended. The rebuilt collection then reads 5th, 4th, 3rd, and assigning it
            // raises FeedInList's change notification.
            this.FeedInList.Add(feedInModel);
            this.FeedInList = new ObservableCollection<FeedInModel>(this.FeedInList.OrderByDescending(c => c.EventDate).ToList());
        }

        private void OnFeedInEdited(FeedInDetailViewModel feedInViewModel, FeedInModel feedInModel)
        {
            //Bukan di kandang ini
            if (feedInModel.HouseGuid != this.HouseGuid)
                return;

            if (this.FeedInList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the row index captured when the detail screen was opened. An index
            // outside the current list skips the update without a refresh.
            if(feedInViewModel.Iterator >= 0 && feedInViewModel.Iterator < this.FeedInList.Count)
            {
                this.FeedInList[feedInViewModel.Iterator] = feedInModel;
                // Re-sorted because the edit may have changed EventDate.
                this.FeedInList = new ObservableCollection<FeedInModel>(this.FeedInList.OrderByDescending(c => c.EventDate).ToList());
            }
        }

        private void OnFeedInDeleted(FeedInDetailViewModel feedInViewModel, FeedInModel feedInModel)
        {
            //Bukan di kandang ini
            if (feedInModel.HouseGuid != this.HouseGuid)
                return;

            if (this.FeedInList == null)
            {
                OnRefresh();
                return;
            }

            if (feedInViewModel.Iterator >= 0 && feedInViewModel.Iterator < this.FeedInList.Count)
            {
                // No re-sort is needed, since removing a row keeps the remaining order.
                this.FeedInList.RemoveAt(feedInViewModel.Iterator);
            }
        }

        /// <summary>
        /// Used by the refresh command, by house selection changes and by the null-list fallbacks
        /// in the message handlers.
        /// </summary>
        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;

                await LoadListData();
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

        private async Task OnStartup()
        {
            try
            {
                // Shows the loading dialog instead of setting IsBusy; finally still sets IsBusy to
                // false.
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                await LoadListData();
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
        /// Returns without touching FeedInList when no house is selected or the device is offline,
        /// so the previous rows stay shown. Otherwise the service result replaces the whole
        /// collection.
        /// </summary>
        private async Task LoadListData()
        {
            if (string.IsNullOrEmpty(HouseGuid))
                return;

            if (!_connectionService.IsConnected)
                return;

            List<FeedInModel> data = await _feedInService.GetFeedInsAsync(HouseGuid);
            FeedInList = new ObservableCollection<FeedInModel>(data);
        }

        private async void OnItemSelected()
        {
            if(SelectedFeedIn != null)
            {
                // The position is taken before navigation so later edit and delete messages can
                // address this row.
                int elementIterator = FeedInList.IndexOf(SelectedFeedIn);

                FeedInDetailView feedInDetailPage = new FeedInDetailView();
                // The detail screen receives SelectedFeedIn.Clone() rather than the list item,
                // together with its position.
                FeedInDetailViewModel feedInDetailViewModel = new FeedInDetailViewModel(feedInDetailPage, SelectedFeedIn.Clone(), elementIterator);
                feedInDetailPage.BindingContext = feedInDetailViewModel;

                await _navigationService.NavigateToAsync(Page, feedInDetailPage);

                SelectedFeedIn = null;
            }
        }

        #endregion Private Methods
    }
}
