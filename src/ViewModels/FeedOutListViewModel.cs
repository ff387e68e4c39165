/*
 * Lists the feed-out records of one farm house and keeps them current from MessagingCenter
 * messages sent by the feed-out create and detail view models. Only messages whose HouseGuid
 * matches the house shown are applied. The house comes from the PoutryAppViewModel base: the
 * constructor loads the houses in the background, subscribes to house changes (which trigger a
 * reload), and runs the first load. Tapping a record opens a detail page with a copy and its
 * index, and that index identifies the row on edit or delete.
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
    /// <summary>
    /// Feed issued to the selected farm house, kept in step with the create and detail screens
    /// through MessagingCenter.
    /// </summary>
    public class FeedOutListViewModel : PoutryAppViewModel
    {
        #region Fields
        private readonly IFeedOutService _feedOutService;
        /// <summary>
        /// Backs HouseGuid, which is overridden here as a plain field with no change notification;
        /// an empty value makes LoadListData return early.
        /// </summary>
        private string _selectedHouseGuid;
        private ObservableCollection<FeedOutModel> _feedOutList;
        private FeedOutModel _selectedFeedOut;
        #endregion

        #region Constructor
        public FeedOutListViewModel(Page page) : base(page)
        {
            _feedOutService = AppContainer.Resolve<IFeedOutService>();

            MessagingCenter.Subscribe<FeedOutCreateViewModel, FeedOutModel>(this, "FeedOutAdded", (feedOutViewModel, feedOutModel) =>
            {
                OnFeedOutAdded(feedOutModel);
            });

            MessagingCenter.Subscribe<FeedOutDetailViewModel, FeedOutModel>(this, "FeedOutEdited", (feedOutViewModel, feedOutModel) =>
            {
                OnFeedOutEdited(feedOutViewModel, feedOutModel);
            });

            MessagingCenter.Subscribe<FeedOutDetailViewModel, FeedOutModel>(this, "FeedOutDeleted", (feedOutViewModel, feedOutModel) =>
            {
                OnFeedOutDeleted(feedOutViewModel, feedOutModel);
            });

            Task.Run(async () =>
            {
                // The order matters: the house list loads first, then the selection handler is
                // attached, then the first load runs with whatever HouseGuid is set by then.
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }
        #endregion

        #region Properties
        public ObservableCollection<FeedOutModel> FeedOutList
        {
            get => _feedOutList;
            set
            {
                _feedOutList = value;
                OnPropertyChanged(nameof(FeedOutList));
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);

        public ICommand RefreshCommand => new Command(OnRefresh);

        public override string HouseGuid
        {
            get => _selectedHouseGuid;
            set => _selectedHouseGuid = value;
        }

        public FeedOutModel SelectedFeedOut
        {
            get => _selectedFeedOut;
            set
            {
                _selectedFeedOut = value;
                OnPropertyChanged(nameof(SelectedFeedOut));

                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }
        #endregion

        #region Private Methods
        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        private async void OnAddCommand()
        {
            if (IsBusy)
                return;

            await _navigationService.NavigateToAsync(Page, new FeedOutCreateView());
        }

        private void OnFeedOutAdded(FeedOutModel feedOutModel)
        {
            // Messages for another house are dropped, so adding a record for house B while house A
            // is shown leaves A's list unchanged.
            if (feedOutModel.HouseGuid != HouseGuid)
                return;

            if (FeedOutList == null)
            {
                OnRefresh();
                return;
            }

            FeedOutList.Add(feedOutModel);
            // Re-sorting by EventDate, newest first, places the new record in date order.
            FeedOutList = new ObservableCollection<FeedOutModel>(FeedOutList.OrderByDescending(c => c.EventDate).ToList());
        }

        private void OnFeedOutEdited(FeedOutDetailViewModel feedOutViewModel, FeedOutModel feedOutModel)
        {
            if (feedOutModel.HouseGuid != HouseGuid)
                return;

            if (FeedOutList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the row index taken when the detail page opened; if it falls outside the
            // current list, the edit is skipped.
            if (feedOutViewModel.Iterator >= 0 && feedOutViewModel.Iterator < FeedOutList.Count)
            {
                FeedOutList[feedOutViewModel.Iterator] = feedOutModel;
                // Sorted again because the edit may have changed EventDate.
                FeedOutList = new ObservableCollection<FeedOutModel>(FeedOutList.OrderByDescending(c => c.EventDate).ToList());
            }
        }

        private void OnFeedOutDeleted(FeedOutDetailViewModel feedOutViewModel, FeedOutModel feedOutModel)
        {
            // The house check reads the model sent with the message, while the removal itself goes
            // by Iterator.
            if (feedOutModel.HouseGuid != HouseGuid)
                return;

            if (FeedOutList == null)
            {
                OnRefresh();
                return;
            }

            if (feedOutViewModel.Iterator >= 0 && feedOutViewModel.Iterator < FeedOutList.Count)
            {
                FeedOutList.RemoveAt(feedOutViewModel.Iterator);
            }
        }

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

        private async Task LoadListData()
        {
            // With no house selected, or when offline, the method returns without touching
            // FeedOutList. The list stays null until a load succeeds, and the add, edit and delete
            // handlers fall back to OnRefresh while it is null.
            if (string.IsNullOrEmpty(HouseGuid) || !_connectionService.IsConnected)
                return;

            List<FeedOutModel> data = await _feedOutService.GetFeedOutsAsync(HouseGuid);
            FeedOutList = new ObservableCollection<FeedOutModel>(data);
        }

        private async void OnItemSelected()
        {
            if (SelectedFeedOut != null)
            {
                // The index goes to the detail view model as Iterator, and the Clone keeps edits
                // off the displayed row until the edited message replaces it.
                int elementIterator = FeedOutList.IndexOf(SelectedFeedOut);

                FeedOutDetailView feedOutDetailPage = new FeedOutDetailView();
                feedOutDetailPage.BindingContext = new FeedOutDetailViewModel(feedOutDetailPage, SelectedFeedOut.Clone(), elementIterator);

                await _navigationService.NavigateToAsync(Page, feedOutDetailPage);

                // Clearing the selection lets the same record be tapped again; the null value does
                // not navigate.
                SelectedFeedOut = null;
            }
        }
        #endregion
    }
}
