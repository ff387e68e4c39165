/*
 * Shows the medication lots in a bindable list, loaded from the lot service at construction and on
 * refresh while connected. The create and detail view models report changes back through
 * MessagingCenter. Added lots are appended and the list is re-sorted by medication name; edits and
 * deletions use the index recorded when the detail page was opened. If the list is still null when
 * a message arrives, the handler falls back to a full reload. Selecting an item opens a detail
 * page on a cloned model and then clears the selection.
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
    public class MedicationLotListViewModel : BaseViewModel
    {
        private readonly IMedicationLotService _medicationLotService;
        private ObservableCollection<MedicationLotModel> _medicationLotList;
        private MedicationLotModel _selectedMedicationLotModel;

        public MedicationLotListViewModel(Page page) : base(page)
        {
            _medicationLotService = AppContainer.Resolve<IMedicationLotService>();

            //Event Handling
            MessagingCenter.Subscribe<MedicationLotCreateViewModel, MedicationLotModel>(this, "MedicationLotAdded",
                (medicationLotViewModel, medicationLotModel) =>
                {
                    // Only messages whose sender is a MedicationLotCreateViewModel reach this
                    // handler; the two subscriptions below take messages from
                    // MedicationLotDetailViewModel.
                    OnMedicationLotAdded(medicationLotModel);
                });

            MessagingCenter.Subscribe<MedicationLotDetailViewModel, MedicationLotModel>(this, "MedicationLotEdited",
                (medicationLotViewModel, medicationLotModel) =>
                {
                    OnMedicationLotEdited(medicationLotViewModel, medicationLotModel);
                });

            MessagingCenter.Subscribe<MedicationLotDetailViewModel, MedicationLotModel>(this, "MedicationLotDeleted",
                (medicationLotViewModel, medicationLotModel) =>
                {
                    OnMedicationLotDeleted(medicationLotViewModel, medicationLotModel);
                });

            // Startup loading runs on a thread-pool task, so the constructor returns before data
            // arrives and MedicationLotList stays null until the load completes.
            Task.Run(async () => { await OnStartup(); });
        }

        //Properties
        public ObservableCollection<MedicationLotModel> MedicationLotList
        {
            get { return _medicationLotList; }
            set
            {
                // The whole collection is replaced, not edited, and the change notification makes
                // the bound list pick up the new instance.
                _medicationLotList = value;
                OnPropertyChanged("MedicationLotList");
            }
        }

        //Command
        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);

        public MedicationLotModel SelectedMedicationLotModel
        {
            get { return _selectedMedicationLotModel; }
            set
            {
                _selectedMedicationLotModel = value;
                OnPropertyChanged("SelectedMedicationLotModel");
                // Only a non-null value navigates; OnItemSelected later sets this back to null,
                // which re-enters the setter without opening another page.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        private async void OnAddCommand()
        {
            // Taps are ignored while a load has IsBusy set.
            if (!IsBusy)
            {
                MedicationLotCreateView menuPage = new MedicationLotCreateView();

                await _navigationService.NavigateToAsync(Page, menuPage);
            }
        }
        private void OnMedicationLotAdded(MedicationLotModel medicationLotModel)
        {
            // update list
            if (MedicationLotList == null)
            {
                OnRefresh();
            }
            else
            {
                // The new lot is appended, then the list is rebuilt ordered by MedicationName; for
                // example, adding B to [A, C] gives [A, B, C] as a new collection instance.
                MedicationLotList.Add(medicationLotModel);

                MedicationLotList = new ObservableCollection<MedicationLotModel>(
                    MedicationLotList
                    .OrderBy(c => c.MedicationName)
                    .ToList());
            }

        }

        private void OnMedicationLotEdited(MedicationLotDetailViewModel medicationLotViewModel, MedicationLotModel medicationLotModel)
        {
            if (MedicationLotList == null)
            {
                OnRefresh();
            }
            else
            {
                // The stored index is range-checked, so -1 (IndexOf found nothing) or an index
                // beyond the current count leaves the list unchanged.
                if (medicationLotViewModel.Iterator >= 0 && medicationLotViewModel.Iterator < MedicationLotList.Count)
                {
                    // A lot marked finished is removed from the list instead of replaced.
                    // Otherwise the slot takes the edited model and the list is re-sorted, because
                    // the name may have changed.
                    if (medicationLotModel.IsFinished)
                    {
                        MedicationLotList.RemoveAt(medicationLotViewModel.Iterator);
                    }
                    else
                    {
                        MedicationLotList[medicationLotViewModel.Iterator] = medicationLotModel;

                        MedicationLotList = new ObservableCollection<MedicationLotModel>(
                            MedicationLotList
                        .OrderBy(c => c.MedicationName)
                        .ToList());
                    }
                }
            }
        }

        private void OnMedicationLotDeleted(MedicationLotDetailViewModel medicationLotViewModel, MedicationLotModel medicationLotModel)
        {
            if (MedicationLotList == null)
            {
                OnRefresh();
            }
            else
            {
                // Same range check as for edits, with the index taken from the sending detail view
                // model.
                if (medicationLotViewModel.Iterator >= 0 && medicationLotViewModel.Iterator < MedicationLotList.Count)
                {
                    MedicationLotList.RemoveAt(medicationLotViewModel.Iterator);
                }
            }
        }

        /// <summary>
        /// Bound to the refresh command and used as the fallback when a message arrives before any
        /// list exists; being async void, callers do not wait for it.
        /// </summary>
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
                // Shows a loading indicator with the localized loading text before the first
                // fetch.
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
            // When offline nothing is fetched and the current collection, possibly null, is kept.
            if (_connectionService.IsConnected)
            {
                List<MedicationLotModel> medicationLotList = await _medicationLotService.GetMedicationLotsAsync();

                // Keeps the order returned by the service, unlike the name sort applied after adds
                // and edits.
                MedicationLotList = new ObservableCollection<MedicationLotModel>(medicationLotList);

            }
        }

        private async void OnItemSelected()
        {
            if (SelectedMedicationLotModel != null)
            {
                // This index travels in the detail view model and later selects the row to replace
                // or remove.
                int index = MedicationLotList.IndexOf(SelectedMedicationLotModel);

                MedicationLotDetailView medicationLotDetailView = new MedicationLotDetailView();

                // The detail page receives SelectedMedicationLotModel.Clone() rather than the
                // listed instance, and the edited model comes back through the MedicationLotEdited
                // message.
                var medicationLotDetailViewModel = new MedicationLotDetailViewModel(medicationLotDetailView, SelectedMedicationLotModel.Clone(), index);

                medicationLotDetailView.BindingContext = medicationLotDetailViewModel;

                await _navigationService.NavigateToAsync(Page, medicationLotDetailView);

                // Clearing the selection lets the same row be tapped again; the setter sees null
                // and does not navigate.
                SelectedMedicationLotModel = null;
            }


        }
    }
}
