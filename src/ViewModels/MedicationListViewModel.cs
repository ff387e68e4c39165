/*
 * Backs the medication list page. It loads the list in the background when created, reloads it
 * from the server on demand, and opens the create and detail pages. It stays in step with those
 * pages through messaging: added items are appended and the list is re-sorted by name, edits
 * replace the row at the position the detail page was opened with, and deletes remove that row. If
 * the list hasn't loaded yet, each message triggers a full refresh instead. Selecting a row opens
 * the detail page, then clears the selection so that the same row can be picked again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views;

namespace PoutryApps.ViewModels
{
    public class MedicationListViewModel : BaseViewModel
    {
        private readonly IMedicationService _medicationService;
        private ObservableCollection<MedicationModel> _medicationList;
        private MedicationModel _selectedMedication;

        public MedicationListViewModel(Page page) : base(page)
        {
            _medicationService = AppContainer.Resolve<IMedicationService>();

            // The subscriptions are keyed on sender type, so only messages sent by
            // MedicationCreateViewModel and MedicationDetailViewModel instances reach these
            // handlers.
            MessagingCenter.Subscribe<MedicationCreateViewModel, MedicationModel>(this, "MedicationAdded", (medicationViewModel, medicationModel) =>
            {
                OnMedicationAdded(medicationModel);
            });

            MessagingCenter.Subscribe<MedicationDetailViewModel, MedicationModel>(this, "MedicationEdited", (medicationViewModel, medicationModel) =>
            {
                OnMedicationEdited(medicationViewModel, medicationModel);
            });

            MessagingCenter.Subscribe<MedicationDetailViewModel, MedicationModel>(this, "MedicationDeleted", (medicationViewModel, medicationModel) =>
            {
                OnMedicationDeleted(medicationViewModel, medicationModel);
            });

            Task.Run(async () =>
            {
                await OnStartup();
            });
        }

        public ObservableCollection<MedicationModel> MedicationList
        {
            get => _medicationList;
            set
            {
                _medicationList = value;
                OnPropertyChanged(nameof(MedicationList));
            }
        }

        public ICommand AddCommand => new Command(OnAddCommand);
        public ICommand RefreshCommand => new Command(OnRefresh);

        public MedicationModel SelectedMedication
        {
            get => _selectedMedication;
            set
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof(SelectedMedication));
                // Only a non-null selection navigates; setting null, as OnItemSelected does after
                // navigating, only clears the selection.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        private async void OnAddCommand()
        {
            // The add command is ignored while a load or refresh is running.
            if (!IsBusy)
            {
                var medicationCreateView = new MedicationCreateView();
                await _navigationService.NavigateToAsync(Page, medicationCreateView);
            }
        }

        private void OnMedicationAdded(MedicationModel medicationModel)
        {
            if (MedicationList == null)
            {
                OnRefresh();
                return;
            }

            MedicationList.Add(medicationModel);

            // The whole collection is replaced with a copy sorted by name, so row indices shift.
            // For example, [Alpha, Delta] plus Beta ends up as [Alpha, Beta, Delta].
            MedicationList = new ObservableCollection<MedicationModel>(MedicationList.OrderBy(c => c.MedicationName).ToList());
        }

        private void OnMedicationEdited(MedicationDetailViewModel medicationViewModel, MedicationModel medicationModel)
        {
            if (MedicationList == null)
            {
                OnRefresh();
                return;
            }

            // The index is the row's position at the time the detail page opened, so this assumes
            // the list order hasn't changed since then; out-of-range values are ignored.
            if (medicationViewModel.Iterator >= 0 && medicationViewModel.Iterator < MedicationList.Count)
            {
                MedicationList[medicationViewModel.Iterator] = medicationModel;
                // Re-sorting after the replacement keeps the list in name order when the edit
                // renamed the medication.
                MedicationList = new ObservableCollection<MedicationModel>(MedicationList.OrderBy(c => c.MedicationName).ToList());
            }
        }

        private void OnMedicationDeleted(MedicationDetailViewModel medicationViewModel, MedicationModel medicationModel)
        {
            if (MedicationList == null)
            {
                OnRefresh();
                return;
            }

            if (medicationViewModel.Iterator >= 0 && medicationViewModel.Iterator < MedicationList.Count)
            {
                // Removing a row keeps the remaining rows in order, so no re-sort follows.
                MedicationList.RemoveAt(medicationViewModel.Iterator);
            }
        }

        private async Task OnStartup()
        {
            try
            {
                _dialogService.ShowLoading(_languageService.GetString("str_Loading"));

                if (_connectionService.IsConnected)
                {
                    // Startup uses GetMedicationsAsync, while refresh calls
                    // GetMedicationsFromServerAsync.
                    var medicationList = await _medicationService.GetMedicationsAsync();
                    MedicationList = new ObservableCollection<MedicationModel>(medicationList);
                }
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

        private async void OnRefresh()
        {
            try
            {
                IsBusy = true;

                if (_connectionService.IsConnected)
                {
                    var medicationList = await _medicationService.GetMedicationsFromServerAsync();
                    MedicationList = new ObservableCollection<MedicationModel>(medicationList);
                }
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

        private async void OnItemSelected()
        {
            if (SelectedMedication != null)
            {
                // The index found here is carried back in the detail page's edited and deleted
                // messages to locate the row.
                var medicationIterator = MedicationList.IndexOf(SelectedMedication);
                var medicationDetailView = new MedicationDetailView();
                var medicationDetailViewModel = new MedicationDetailViewModel(medicationDetailView, SelectedMedication.Clone(), medicationIterator);
                medicationDetailView.BindingContext = medicationDetailViewModel;
                await _navigationService.NavigateToAsync(Page, medicationDetailView);

                // Clearing the selection after navigating lets the same row be tapped again;
                // because the value is null, the setter doesn't reopen the page.
                SelectedMedication = null;
            }
        }
    }
}
