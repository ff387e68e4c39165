/*
 * Shows the employees of the selected farm house: either those still working or the inactive ones,
 * depending on the constructor flag, which also picks the title and toolbar text colour. The
 * constructor subscribes to add, edit and delete messages from the employee create and detail view
 * models, and patches the in-memory list in response instead of reloading. It then loads the farm
 * houses in the background, hooks house selection to a reload and fetches the first list.
 * Selecting a row opens a detail page on a clone of the employee and remembers that page's view
 * model, so later messages can be matched to the row they came from.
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
    public class EmployeeListViewModel : PoutryAppViewModel
    {
        private readonly IEmployeeService _employeeService;
        private string _houseGuid;
        /// <summary>
        /// WhiteSmoke for the active list and Transparent for the inactive one. Separately, the add
        /// command refuses to open the create page when the list shows inactive employees.
        /// </summary>
        private readonly Color ToolBarItemTextColor;
        private ObservableCollection<EmployeeModel> _employeeList;
        private EmployeeModel _selectedEmployee;
        /// <summary>
        /// The detail view model most recently opened from this list. Its Iterator is an index into
        /// this list only, which is why edit and delete messages are checked against it.
        /// </summary>
        private EmployeeDetailViewModel _openedEmployeeDetail;
        private readonly bool IsStillWorking = true;

        public EmployeeListViewModel(Page page, bool isStillWorking) : base(page)
        {
            _employeeService = AppContainer.Resolve<IEmployeeService>();
            IsStillWorking = isStillWorking;

            if (IsStillWorking)
            {
                this.Title = _languageService.GetString("str_EmployeeList");
                ToolBarItemTextColor = Color.WhiteSmoke;
            }
            else
            {
                this.Title = _languageService.GetString("str_InactiveEmployeeList");
                ToolBarItemTextColor = Color.Transparent;
            }

            MessagingCenter.Subscribe<EmployeeCreateViewModel, EmployeeModel>(this, "EmployeeAdded", (employeeViewModel, employeeModel) =>
            {
                OnEmployeeAdded(employeeModel);
            });

            MessagingCenter.Subscribe<EmployeeDetailViewModel, EmployeeModel>(this, "EmployeeEdited", (employeeViewModel, employeeModel) =>
            {
                OnEmployeeEdited(employeeViewModel, employeeModel);
            });

            MessagingCenter.Subscribe<EmployeeDetailViewModel, EmployeeModel>(this, "EmployeeDeleted", (employeeViewModel, employeeModel) =>
            {
                OnEmployeeDeleted(employeeViewModel, employeeModel);
            });

            // Runs off the constructor's thread. The selection handler is attached only after
            // LoadFarmHouseAsync completes, and the first fetch waits for both, so it queries with
            // whatever HouseGuid that load leaves.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                OnFarmHouseSelectedHandler += OnFarmHouseSelected;
                await OnStartup();
            });
        }

        public ObservableCollection<EmployeeModel> EmployeeList
        {
            get => _employeeList;
            set
            {
                _employeeList = value;
                OnPropertyChanged("EmployeeList");
            }
        }

        private void OnFarmHouseSelected(object sender, EventArgs e)
        {
            OnRefresh();
        }

        public ICommand AddCommand
        {
            get => new Command(OnAddCommand);
        }

        public ICommand RefreshCommand
        {
            get => new Command(OnRefresh);
        }

        public EmployeeModel SelectedEmployee
        {
            get => _selectedEmployee;
            set
            {
                _selectedEmployee = value;
                OnPropertyChanged("SelectedEmployee");
                // A null value does not open a page, so OnItemSelected can clear the selection
                // after navigating without reopening the detail page.
                if (value != null)
                {
                    OnItemSelected();
                }
            }
        }

        public override string HouseGuid
        {
            get => _houseGuid;
            set
            {
                _houseGuid = value;
                OnPropertyChanged("HouseGuid");
            }
        }


        private async void OnAddCommand()
        {
            if (!IsBusy && IsStillWorking)
            {
                var employeeCreateView = new EmployeeCreateView();
                await _navigationService.NavigateToAsync(Page, employeeCreateView);
            }
        }

        private void OnEmployeeAdded(EmployeeModel employeeModel)
        {
            // Both the active and inactive lists receive this message; employees of another house
            // or of the other working status are ignored.
            if (employeeModel.HouseGuid != HouseGuid || employeeModel.IsStillWork != IsStillWorking)
            {
                return;
            }

            else if (EmployeeList == null)
            {
                OnRefresh();
            }
            else
            {
                EmployeeList.Add(employeeModel);
                // The list is rebuilt sorted by FullName and reassigned, so the EmployeeList
                // change notification fires with the new collection. A bare Add would leave the
                // new employee at the end.
                EmployeeList = new ObservableCollection<EmployeeModel>(EmployeeList.OrderBy(c => c.FullName).ToList());
            }
        }

        private void OnEmployeeEdited(EmployeeDetailViewModel employeeViewModel, EmployeeModel employeeModel)
        {
            if (EmployeeList == null)
            {
                OnRefresh();
            }
            else
            {
                // The iterator only refers to the list that opened the detail page.
                if (employeeViewModel != _openedEmployeeDetail)
                {
                    return;
                }

                // Rejects a stale index, e.g. an Iterator of 5 against a list that now holds 3
                // rows, which would otherwise throw on the indexer below.
                if (employeeViewModel.Iterator < 0 || employeeViewModel.Iterator >= EmployeeList.Count)
                {
                    return;
                }

                // This compares the detail view model's new value with the row, which still holds
                // the old data. An employee whose working status changed no longer belongs on this
                // list, so the row is removed rather than replaced.
                if (employeeViewModel.IsStillWork != EmployeeList[employeeViewModel.Iterator].IsStillWork)
                {
                    EmployeeList.RemoveAt(employeeViewModel.Iterator);
                    return;
                }

                // An employee moved to another house is likewise dropped from this house's list.
                if (employeeViewModel.HouseGuid != HouseGuid)
                {
                    EmployeeList.RemoveAt(employeeViewModel.Iterator);
                    return;
                }

                // Otherwise the edited copy replaces the old row, and the list is re-sorted by
                // name because a renamed employee may belong at a different position.
                EmployeeList[employeeViewModel.Iterator] = employeeModel;
                EmployeeList = new ObservableCollection<EmployeeModel>(EmployeeList.OrderBy(c => c.FullName).ToList());
            }
        }

        private void OnEmployeeDeleted(EmployeeDetailViewModel employeeViewModel, EmployeeModel employeeModel)
        {
            if (EmployeeList == null)
            {
                OnRefresh();
            }
            else
            {
                // The row is removed only when the message came from the detail page this list
                // opened and its Iterator is still within bounds. Otherwise the list is left as it
                // is.
                if (employeeViewModel == _openedEmployeeDetail && employeeViewModel.Iterator >= 0 && employeeViewModel.Iterator < EmployeeList.Count)
                {
                    EmployeeList.RemoveAt(employeeViewModel.Iterator);
                }
            }
        }

        /// <summary>
        /// Used as a command and event target, so exceptions are caught here; an async void method
        /// cannot pass them back to its caller.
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
                // The loading indicator is shown before the first fetch, and IsBusy is reset in
                // finally.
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
            // Without a connection the current list is kept as it is and no error is raised.
            if (_connectionService.IsConnected)
            {
                List<EmployeeModel> employeeList;

                if (IsStillWorking)
                {
                    employeeList = await _employeeService.GetActiveEmployeesFromServerAsync(HouseGuid);
                }
                else
                {
                    employeeList = await _employeeService.GetInactiveEmployeesFromServerAsync(HouseGuid);
                }

                EmployeeList = new ObservableCollection<EmployeeModel>(employeeList);
            }
        }

        private async void OnItemSelected()
        {
            if (SelectedEmployee != null)
            {
                // The row's position at selection time becomes the detail page's Iterator. The
                // clone means edits on the detail page do not change the listed row until they are
                // saved and the edit message arrives.
                var iterator = EmployeeList.IndexOf(SelectedEmployee);
                var employeeDetailView = new EmployeeDetailView();
                var employeeDetailViewModel = new EmployeeDetailViewModel(employeeDetailView, SelectedEmployee.Clone(), iterator);
                _openedEmployeeDetail = employeeDetailViewModel;
                employeeDetailView.BindingContext = employeeDetailViewModel;
                await _navigationService.NavigateToAsync(Page, employeeDetailView);
                SelectedEmployee = null;
            }
        }
    }
}
