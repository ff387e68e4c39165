/*
 * Backs an employee create or edit screen by exposing the fields of one EmployeeModel as bindable
 * properties that write straight through to that model and raise change notifications. Both
 * constructors resolve the employee and master-data services, then start a task that is not
 * awaited, which loads the gender list and the farm houses through the inherited
 * LoadFarmHouseAsync; each constructor returns before either load finishes. The gender picker sets
 * EmployeeGenderId through SelectedGender. IsModelValid checks name, gender and identity number in
 * that order and shows a localized dialog for the first check that fails.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class EmployeeBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IEmployeeService _employeeService;
        protected readonly IMasterDataService _masterDataService;

        private EmployeeModel _employeeModel;
        private List<EmployeeGenderModel> _employeeGenders;
        private EmployeeGenderModel _selectedGender;

        /// <summary>
        /// Used for a new employee: starts from an empty EmployeeModel and, once the genders
        /// arrive, preselects the first one, which also sets EmployeeGenderId through the
        /// SelectedGender setter.
        /// </summary>
        public EmployeeBaseViewModel(Page page) : base(page)
        {
            _employeeService = AppContainer.Resolve<IEmployeeService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();

            EmployeeModel = new EmployeeModel();

            Task.Run(async () =>
            {
                await LoadEmployeeGenders();
                if (EmployeeGenders != null && EmployeeGenders.Count > 0)
                {
                    SelectedGender = EmployeeGenders[0];
                }

                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Used for an existing employee, with iterator handed to the base class. Farm houses load
        /// before genders here, the reverse of the other constructor.
        /// </summary>
        public EmployeeBaseViewModel(Page page, EmployeeModel employeeModel, Int32 iterator) : base(page, iterator)
        {
            _employeeService = AppContainer.Resolve<IEmployeeService>();
            _masterDataService = AppContainer.Resolve<IMasterDataService>();

            EmployeeModel = employeeModel;

            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await LoadEmployeeGenders();
                if (EmployeeGenders != null && EmployeeGenders.Count > 0)
                {
                    // Looks up the gender matching the stored EmployeeGenderId. If no gender has
                    // that Id, FirstOrDefault yields null and the SelectedGender setter resets
                    // EmployeeGenderId to 0, which IsModelValid then rejects.
                    SelectedGender = EmployeeGenders.FirstOrDefault(e => e.Id == employeeModel.EmployeeGenderId);
                }
            });
        }

        /// <summary>
        /// Assigning this raises no PropertyChanged, so bound fields keep showing the old model's
        /// values. The wrapper properties below all read and write whichever instance is current.
        /// </summary>
        public EmployeeModel EmployeeModel
        {
            get => _employeeModel;
            set => _employeeModel = value;
        }

        public String Guid
        {
            get => EmployeeModel.Guid;
            set
            {
                EmployeeModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public override String HouseGuid
        {
            get => EmployeeModel.HouseGuid;
            set
            {
                EmployeeModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public String FullName
        {
            get => EmployeeModel.FullName;
            set
            {
                EmployeeModel.FullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        public Int32 EmployeeGenderId
        {
            get => EmployeeModel.EmployeeGenderId;
            set
            {
                EmployeeModel.EmployeeGenderId = value;
                OnPropertyChanged(nameof(EmployeeGenderId));
            }
        }

        public String IdentityNumber
        {
            get => EmployeeModel.IdentityNumber;
            set
            {
                EmployeeModel.IdentityNumber = value;
                OnPropertyChanged(nameof(IdentityNumber));
            }
        }

        public String Address
        {
            get => EmployeeModel.Address;
            set
            {
                EmployeeModel.Address = value;
                OnPropertyChanged(nameof(Address));
            }
        }

        public Boolean IsStillWork
        {
            get => EmployeeModel.IsStillWork;
            set
            {
                EmployeeModel.IsStillWork = value;
                OnPropertyChanged(nameof(IsStillWork));
            }
        }

        public List<EmployeeGenderModel> EmployeeGenders
        {
            get => _employeeGenders;
            set
            {
                _employeeGenders = value;
                OnPropertyChanged(nameof(EmployeeGenders));
            }
        }

        /// <summary>
        /// Keeps EmployeeGenderId in step with the picker: choosing a gender with Id 3 stores 3,
        /// and clearing the selection stores 0.
        /// </summary>
        public EmployeeGenderModel SelectedGender
        {
            get => _selectedGender;
            set
            {
                _selectedGender = value;

                OnPropertyChanged(nameof(SelectedGender));

                if (value != null)
                {
                    EmployeeGenderId = value.Id;
                }
                else
                {
                    EmployeeGenderId = 0;
                }
            }
        }

        /// <summary>
        /// Returns false at the first failing check, so each call shows at most one dialog. The
        /// gender check relies on 0 meaning that no gender is chosen, as the SelectedGender setter
        /// arranges.
        /// </summary>
        public async Task<Boolean> IsModelValid()
        {
            if (String.IsNullOrEmpty(FullName))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_EmployeeNameEmpty"),
                    "Ok");
                return false;
            }

            if (EmployeeGenderId <= 0)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_GenderEmpty"),
                    "Ok");
                return false;
            }

            if (String.IsNullOrEmpty(IdentityNumber))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_IdentityNumberEmpty"),
                    "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Errors go to the exception handler instead of propagating, so EmployeeGenders keeps its
        /// previous value, which is null on the first load. This is why both constructors test for
        /// null before selecting a gender.
        /// </summary>
        private async Task LoadEmployeeGenders()
        {
            try
            {
                IsBusy = true;

                EmployeeGenders = await _masterDataService.GetEmployeeGendersAsync();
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
    }
}
