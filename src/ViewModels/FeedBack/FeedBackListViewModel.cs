/*
 * Lists the feedback records for the selected farm house and keeps the list aligned with the
 * create and detail pages. A background task loads the farm houses, hooks the house-change event
 * so that picking another house reloads the list, and then does the first load. MessagingCenter
 * messages from the create and detail view models add, replace or remove rows locally. Selecting a
 * row opens a detail page with a clone and its index.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views.FeedBack;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.FeedBack
{
    public class FeedBackListViewModel : PoutryAppViewModel
    {
        private readonly IFeedBackService _feedBackService;
        private ObservableCollection<FeedBackModel> _feedBacks;
        private FeedBackModel _selectedFeedBack;

        public FeedBackListViewModel(Page page) : base(page)
        {
            _feedBackService = AppContainer.Resolve<IFeedBackService>();

            // Subscribed before any data exists, so each handler falls back to a full reload while
            // FeedBacks is null.
            MessagingCenter.Subscribe<FeedBackCreateViewModel, FeedBackModel>(this, "FeedBackAdded", (feedBackCreateViewModel, feedBackModel) => { OnFeedBackAdded(feedBackModel); });
            MessagingCenter.Subscribe<FeedBackDetailViewModel, FeedBackModel>(this, "FeedBackEdited", (feedBackDetailViewModel, feedBackModel) => { OnFeedBackEdited(feedBackDetailViewModel, feedBackModel); });
            MessagingCenter.Subscribe<FeedBackDetailViewModel, FeedBackModel>(this, "FeedBackDeleted", (feedBackDetailViewModel, feedBackModel) => { OnFeedBackDeleted(feedBackDetailViewModel, feedBackModel); });

            Task.Run(async () =>
            {
                // Awaited before the first load, so that load runs only after the farm houses have
                // been loaded.
                await LoadFarmHouseAsync();

                // register the change of the FarmHouse
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;

                await OnStartup();
            });
        }

        private void OnFarmHouseSelected(object sender,EventArgs e)
        {
            OnRefresh();
        }


        public ObservableCollection<FeedBackModel> FeedBacks
        {
            get { return _feedBacks; }
            set
            {
                _feedBacks = value;
                OnPropertyChanged("FeedBacks");
            }
        }

        public FeedBackModel SelectedFeedBack
        {
            get { return _selectedFeedBack; }
            set
            {
                _selectedFeedBack = value;
                OnPropertyChanged("SelectedFeedBack");

                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);

        private async void OnAddCommand()
        {
            if(!IsBusy)
            await _navigationService.NavigateToAsync(Page, new FeedBackCreateView());
        }

        public ICommand RefreshCommand => new Command(OnRefresh);

        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;

                await LoadListData();
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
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
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }

        }

        private async Task LoadListData()
        {
            if (_connectionService.IsConnected)
            {
                // Loads by the current HouseGuid. With no connection the list is left as it is.
                var feedBacks = await _feedBackService.GetFeedBacksByFarmHouseGuid(HouseGuid);
                FeedBacks = new ObservableCollection<FeedBackModel>(feedBacks);
            }
        }
        private void OnFeedBackAdded(FeedBackModel feedBackModel)
        {
            // Feedback created for a different house is ignored, since this list shows a single
            // house.
            if (feedBackModel.FarmHouseGuid != HouseGuid) return;
            if(FeedBacks == null)
            {
                OnRefresh();
                return;
            }
            FeedBacks.Add(feedBackModel);
        }

        private void OnFeedBackEdited(FeedBackDetailViewModel feedBackDetailViewModel, FeedBackModel feedBackModel)
        {
            if (FeedBacks == null)
            {
                OnRefresh();
                return;
            }
            // Iterator is the row index taken when the detail page opened, and indexes outside 0
            // to Count-1 are skipped. Example: with 2 rows, Iterator 1 updates the second row, and
            // Iterator -1 from an item that was not found does nothing.
            if (feedBackDetailViewModel.Iterator >= 0 && feedBackDetailViewModel.Iterator < FeedBacks.Count)
            {
                FeedBacks[feedBackDetailViewModel.Iterator] = feedBackModel;
            }
        }

        private void OnFeedBackDeleted(FeedBackDetailViewModel feedBackDetailViewModel, FeedBackModel feedBackModel)
        {
            if (FeedBacks == null)
            {
                OnRefresh();
                return;
            }
            if (feedBackDetailViewModel.Iterator >= 0 && feedBackDetailViewModel.Iterator < FeedBacks.Count)
            {
                // The row at Iterator is removed, whichever item sits there now.
                FeedBacks.RemoveAt(feedBackDetailViewModel.Iterator);
            }
        }


        private async void OnItemSelected()
        {
            if (SelectedFeedBack != null)
            {
                // A clone is handed over so that unsaved edits on the detail page do not appear in
                // the list.
                var iterator = FeedBacks.IndexOf(SelectedFeedBack);
                var view = new FeedBackDetailView();
                var viewModel = new FeedBackDetailViewModel(view, SelectedFeedBack.Clone(), iterator);
                view.BindingContext = viewModel;

                await _navigationService.NavigateToAsync(Page, view);

                // Cleared after navigation so the same row can be chosen again; the setter skips
                // navigation for null.
                SelectedFeedBack = null;
            }
        }
    }
}
