/*
 * Shows all disinfectant lots and keeps them current without a full reload: the create and detail
 * view models send MessagingCenter messages, and this view model applies them to its collection.
 * Tapping a lot opens a detail page with a copy of the lot and its index in the collection. That
 * index comes back with edit and delete messages to say which row changes. Whenever the collection
 * is still null, a message triggers a full reload instead.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Disinfectant lots of the farm, kept in step with the create and detail screens through
    /// MessagingCenter.
    /// </summary>
    public class DisinfectantLotListViewModel : BaseViewModel
    {
        #region Fields
        private readonly IDisinfectantLotService _disinfectantLotService;
        private ObservableCollection<DisinfectantLotModel> _disinfectantLotList;
        private DisinfectantLotModel _selectedDisinfectantLotModel;
        #endregion

        #region Constructor
        public DisinfectantLotListViewModel(Page page) : base(page)
        {
            _disinfectantLotService = AppContainer.Resolve<IDisinfectantLotService>();

            // Each subscription names its sender type, so only messages from
            // DisinfectantLotCreateViewModel and DisinfectantLotDetailViewModel are received; the
            // delete handler does not use the model that was sent.
            MessagingCenter.Subscribe<DisinfectantLotCreateViewModel, DisinfectantLotModel>(this, "DisinfectantLotAdded",
                (disinfectantLotViewModel, disinfectantLotModel) => OnDisinfectantLotAdded(disinfectantLotModel));

            MessagingCenter.Subscribe<DisinfectantLotDetailViewModel, DisinfectantLotModel>(this, "DisinfectantLotEdited",
                (disinfectantLotViewModel, disinfectantLotModel) => OnDisinfectantLotEdited(disinfectantLotViewModel, disinfectantLotModel));

            MessagingCenter.Subscribe<DisinfectantLotDetailViewModel, DisinfectantLotModel>(this, "DisinfectantLotDeleted",
                (disinfectantLotViewModel, disinfectantLotModel) => OnDisinfectantLotDeleted(disinfectantLotViewModel));

            Task.Run(async () => await OnStartup());
        }
        #endregion

        #region Properties
        public ObservableCollection<DisinfectantLotModel> DisinfectantLotList
        {
            get => _disinfectantLotList;
            set
            {
                _disinfectantLotList = value;
                OnPropertyChanged(nameof(DisinfectantLotList));
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);

        public DisinfectantLotModel SelectedDisinfectantLotModel
        {
            get => _selectedDisinfectantLotModel;
            set
            {
                _selectedDisinfectantLotModel = value;
                OnPropertyChanged(nameof(SelectedDisinfectantLotModel));
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }
        #endregion

        #region Methods
        private async void OnAddCommand()
        {
            // A tap while a load is running is ignored.
            if (!IsBusy)
            {
                await _navigationService.NavigateToAsync(Page, new DisinfectantLotCreateView());
            }
        }

        private void OnDisinfectantLotAdded(DisinfectantLotModel disinfectantLotModel)
        {
            if (DisinfectantLotList == null)
            {
                OnRefresh();
                return;
            }

            DisinfectantLotList.Add(disinfectantLotModel);
            // Rebuilding the collection sorted by DisinfectantName puts the new lot in name order
            // and replaces the bound collection as a whole.
            DisinfectantLotList = new ObservableCollection<DisinfectantLotModel>(DisinfectantLotList.OrderBy(c => c.DisinfectantName).ToList());
        }

        private void OnDisinfectantLotEdited(DisinfectantLotDetailViewModel disinfectantLotViewModel, DisinfectantLotModel disinfectantLotModel)
        {
            if (DisinfectantLotList == null)
            {
                OnRefresh();
                return;
            }

            // Iterator is the index taken when the detail page opened. An out-of-range value, such
            // as 5 in a list of 3 rows, leaves the list unchanged.
            if (disinfectantLotViewModel.Iterator >= 0 && disinfectantLotViewModel.Iterator < DisinfectantLotList.Count)
            {
                // The edited copy replaces the row, then the list is sorted again because the name
                // may have changed.
                DisinfectantLotList[disinfectantLotViewModel.Iterator] = disinfectantLotModel;
                DisinfectantLotList = new ObservableCollection<DisinfectantLotModel>(DisinfectantLotList.OrderBy(c => c.DisinfectantName).ToList());
            }
        }

        private void OnDisinfectantLotDeleted(DisinfectantLotDetailViewModel disinfectantLotViewModel)
        {
            if (DisinfectantLotList == null)
            {
                OnRefresh();
                return;
            }

            // Deletion goes by position, not by Guid, so it depends on the rows keeping the order
            // they had when the detail page opened.
            if (disinfectantLotViewModel.Iterator >= 0 && disinfectantLotViewModel.Iterator < DisinfectantLotList.Count)
            {
                // Removing a row keeps the remaining rows in order, so no re-sort follows.
                DisinfectantLotList.RemoveAt(disinfectantLotViewModel.Iterator);
            }
        }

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
            // When offline, the current list is kept and no message is shown.
            if (_connectionService.IsConnected)
            {
                var list = await _disinfectantLotService.GetDisinfectantLotsAsync();
                DisinfectantLotList = new ObservableCollection<DisinfectantLotModel>(list);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedDisinfectantLotModel != null)
            {
                // The row's index travels to the detail view model as Iterator, and passing a
                // Clone keeps unsaved edits out of the displayed row.
                int index = DisinfectantLotList.IndexOf(SelectedDisinfectantLotModel);

                var page = new DisinfectantLotDetailView();
                page.BindingContext = new DisinfectantLotDetailViewModel(page, SelectedDisinfectantLotModel.Clone(), index);

                await _navigationService.NavigateToAsync(Page, page);

                // Clearing the selection after navigation lets the same lot be tapped again;
                // setting null does not reopen a page because the setter navigates only on a
                // non-null value.
                SelectedDisinfectantLotModel = null;
            }
        }
        #endregion
    }
}
