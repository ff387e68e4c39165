/*
 * Backs the registration form, where each text and date property reads and writes one
 * RegistrationModel, the same object that is finally submitted. Location is picked as a cascade of
 * country, province, district and ward. Setting a level's code clears every level below it through
 * the setters and starts a background load of the next list. Each load drops its result if the
 * selection moved on while it ran. Submit validates required fields in a fixed order, sends the
 * model, confirms success and returns to login. IsBusy is one flag shared by all loads and the
 * submit, so whichever finishes first clears it.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Register
{
    public class RegistrationViewModel : BaseViewModel
    {
        private readonly IRegistrationService _registrationService;
        private readonly IGlobalLocationService _globalLocationService;
        /// <summary>
        /// Single store for all form values; the wrapper properties keep no copy, so validation and
        /// SubmitRegistrationForm see exactly what the bindings wrote.
        /// </summary>
        private RegistrationModel registrationModel;
        /// <summary>
        /// These fields hold the picked items, but the matching code properties on the model are
        /// what gets validated and sent.
        /// </summary>
        private GlobalLocationModel selectedCountry;
        private GlobalLocationModel selectedProvince;
        private GlobalLocationModel selectedDistrict;
        private GlobalLocationModel selectedWard;
        private ObservableCollection<GlobalLocationModel> countries;
        private ObservableCollection<GlobalLocationModel> provinces;
        private ObservableCollection<GlobalLocationModel> districts;
        private ObservableCollection<GlobalLocationModel> wards;

        public RegistrationViewModel(Page page, string invitationCode) : base(page)
        {
            _registrationService = AppContainer.Resolve<IRegistrationService>();
            _globalLocationService = AppContainer.Resolve<IGlobalLocationService>();
            // The invitation code is set only here and has no property, so the form cannot change
            // it.
            registrationModel = new RegistrationModel { InvitationCode = invitationCode };

            // Started on the thread pool and not awaited, so Countries stays null until the
            // service answers; errors are handled inside LoadCountries.
            Task.Run(async () => { await LoadCountries(); });
        }

        public string FullName
        {
            get => registrationModel.FullName;
            set
            {
                registrationModel.FullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }

        public DateTime DateOfBirth
        {
            get => registrationModel.DateOfBirth;
            set
            {
                registrationModel.DateOfBirth = value;
                OnPropertyChanged(nameof(DateOfBirth));
            }
        }

        public string IdentityNo
        {
            get => registrationModel.IdentityNo;
            set
            {
                registrationModel.IdentityNo = value;
                OnPropertyChanged(nameof(IdentityNo));
            }
        }

        public DateTime IdentityDate
        {
            get => registrationModel.IdentityDate;
            set
            {
                registrationModel.IdentityDate = value;
                OnPropertyChanged(nameof(IdentityDate));
            }
        }

        public string IdentityProvider
        {
            get => registrationModel.IdentityProvider;
            set
            {
                registrationModel.IdentityProvider = value;
                OnPropertyChanged(nameof(IdentityProvider));
            }
        }

        public string Adress
        {
            get => registrationModel.Adress;
            set
            {
                registrationModel.Adress = value;
                OnPropertyChanged(nameof(Adress));
            }
        }

        public string PhoneNo
        {
            get => registrationModel.PhoneNo;
            set
            {
                registrationModel.PhoneNo = value;
                OnPropertyChanged(nameof(PhoneNo));
            }
        }

        public string Email
        {
            get => registrationModel.Email;
            set
            {
                registrationModel.Email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        public string CustomerNo
        {
            get => registrationModel.CustomerNo;
            set
            {
                registrationModel.CustomerNo = value;
                OnPropertyChanged(nameof(CustomerNo));
            }
        }

        public string JobTitle
        {
            get => registrationModel.JobTitle;
            set
            {
                registrationModel.JobTitle = value;
                OnPropertyChanged(nameof(JobTitle));
            }
        }

        public string FarmName
        {
            get => registrationModel.FarmName;
            set
            {
                registrationModel.FarmName = value;
                OnPropertyChanged(nameof(FarmName));
            }
        }

        public string CountryCode
        {
            get => registrationModel.CountryCode;
            set
            {
                registrationModel.CountryCode = value;
                OnPropertyChanged(nameof(CountryCode));
                // Assigning null to ProvinceCode runs its setter, which nulls DistrictCode, which
                // nulls WardCode, so one country change resets the whole chain and empties
                // Provinces, Districts and Wards before anything reloads.
                ProvinceCode = null;
                Provinces = new ObservableCollection<GlobalLocationModel>();
                // Clearing the country to null or empty only resets the chain and starts no
                // province load.
                if (!string.IsNullOrEmpty(value))
                {
                    // The new code is captured as the argument so LoadProvinces can later compare
                    // it with CountryCode and discard a stale reply.
                    Task.Run(async () => { await LoadProvinces(value); });
                }
            }
        }

        public string ProvinceCode
        {
            get => registrationModel.ProvinceCode;
            set
            {
                registrationModel.ProvinceCode = value;
                OnPropertyChanged(nameof(ProvinceCode));
                DistrictCode = null;
                Districts = new ObservableCollection<GlobalLocationModel>();
                if (!string.IsNullOrEmpty(value))
                {
                    // Passes the country current at the moment of the set together with the new
                    // province; LoadDistricts checks both before publishing.
                    Task.Run(async () => { await LoadDistricts(CountryCode, value); });
                }
            }
        }

        public string DistrictCode
        {
            get => registrationModel.DistrictCode;
            set
            {
                registrationModel.DistrictCode = value;
                OnPropertyChanged(nameof(DistrictCode));
                WardCode = null;
                Wards = new ObservableCollection<GlobalLocationModel>();
                if (!string.IsNullOrEmpty(value))
                {
                    // The ward load is keyed by country and district only; the province code is
                    // neither passed nor checked.
                    Task.Run(async () => { await LoadWards(CountryCode, value); });
                }
            }
        }

        public string WardCode
        {
            get => registrationModel.WardCode;
            set
            {
                // The ward ends the chain, so setting it clears and loads nothing.
                registrationModel.WardCode = value;
                OnPropertyChanged(nameof(WardCode));
            }
        }

        //date picker year/month/day property
        public int BirthYear
        {
            // Each part setter rebuilds the whole DateTime from the new part plus the two current
            // ones.
            get => DateOfBirth.Year;
            set
            {
                try
                {
                    // new DateTime throws when the date doesn't exist, e.g. 2024-02-29 with year
                    // 2023 gives 29 February 2023; the exception is caught, the dialog shows and
                    // DateOfBirth keeps its old value. Years outside 1 to 9999 fail the same way.
                    DateOfBirth = new DateTime(value, DateOfBirth.Month, DateOfBirth.Day);
                    OnPropertyChanged(nameof(BirthYear));
                }
                catch (Exception)
                {
                    // ShowDialog isn't awaited because a setter can't be async; the setter returns
                    // while the dialog is still open.
                    _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidDate"), "Ok");
                }
            }
        }

        public int BirthMonth
        {
            get => DateOfBirth.Month;
            set
            {
                try
                {
                    // Order matters for the user: from 31 January, choosing month 2 builds 31
                    // February, which throws, so the day must be lowered first.
                    DateOfBirth = new DateTime(DateOfBirth.Year, value, DateOfBirth.Day);
                }
                catch (Exception)
                {
                    _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidDate"), "Ok");
                }
            }
        }

        public int BirthDay
        {
            get => DateOfBirth.Day;
            set
            {
                try
                {
                    // Day 0, or a day past the month's end such as 31 in April, throws and leaves
                    // the date as it was.
                    DateOfBirth = new DateTime(DateOfBirth.Year, DateOfBirth.Month, value);
                }
                catch (Exception)
                {
                    _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidDate"), "Ok");
                }
            }
        }

        public int IdentityYear
        {
            get => IdentityDate.Year;
            set
            {
                try
                {
                    // Same rebuild-and-catch scheme as the birth parts, applied to IdentityDate;
                    // only the IdentityDate notification is raised, through its setter.
                    IdentityDate = new DateTime(value, IdentityDate.Month, IdentityDate.Day);
                }
                catch (Exception)
                {
                    _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidDate"), "Ok");
                }
            }
        }

        public int IdentityMonth
        {
            get => IdentityDate.Month;
            set
            {
                try
                {
                    IdentityDate = new DateTime(IdentityDate.Year, value, IdentityDate.Day);
                }
                catch (Exception)
                {
                    _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidDate"), "Ok");
                }
            }
        }

        public int IdentityDay
        {
            get => IdentityDate.Day;
            set
            {
                try
                {
                    IdentityDate = new DateTime(IdentityDate.Year, IdentityDate.Month, value);
                }
                catch (Exception)
                {
                    _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidDate"), "Ok");
                }
            }
        }

        public GlobalLocationModel SelectedCountry
        {
            get => selectedCountry;
            set
            {
                // The guard stops the cascade from rerunning and wiping lower levels when the same
                // country is assigned again.
                if (selectedCountry != value)
                {
                    selectedCountry = value;
                    // A null selection passes a null code, which resets the chain without loading;
                    // the code is set before this property's own notification.
                    CountryCode = value?.LocationCode;
                    OnPropertyChanged(nameof(SelectedCountry));
                }
            }
        }

        public GlobalLocationModel SelectedProvince
        {
            get => selectedProvince;
            set
            {
                if (selectedProvince != value)
                {
                    selectedProvince = value;
                    // Setting ProvinceCode clears the district and ward and starts LoadDistricts
                    // for the new province.
                    ProvinceCode = value?.LocationCode;
                    OnPropertyChanged(nameof(SelectedProvince));
                }
            }
        }

        public GlobalLocationModel SelectedDistrict
        {
            get => selectedDistrict;
            set
            {
                // Unlike country and province there is no equality guard, so reassigning the same
                // district still clears the ward and reloads Wards.
                selectedDistrict = value;
                DistrictCode = value?.LocationCode;
                OnPropertyChanged(nameof(SelectedDistrict));
            }
        }

        public GlobalLocationModel SelectedWard
        {
            get => selectedWard;
            set
            {
                selectedWard = value;
                WardCode = value?.LocationCode;
                OnPropertyChanged(nameof(SelectedWard));
            }
        }

        public ObservableCollection<GlobalLocationModel> Countries
        {
            get => countries;
            set
            {
                // Each list setter swaps the whole collection and raises one notification; the
                // loads never add to an existing collection.
                countries = value;
                OnPropertyChanged(nameof(Countries));
            }
        }

        public ObservableCollection<GlobalLocationModel> Provinces
        {
            get => provinces;
            set
            {
                provinces = value;
                OnPropertyChanged(nameof(Provinces));
            }
        }

        public ObservableCollection<GlobalLocationModel> Districts
        {
            get => districts;
            set
            {
                districts = value;
                OnPropertyChanged(nameof(Districts));
            }
        }

        public ObservableCollection<GlobalLocationModel> Wards
        {
            get => wards;
            set
            {
                wards = value;
                OnPropertyChanged(nameof(Wards));
            }
        }

        /// <summary>
        /// Each read creates a new Command around an async void handler that catches its own
        /// exceptions.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnSubmit);
        public ICommand CancelCommand => new Command(OnCancel);

        private async Task LoadCountries()
        {
            try
            {
                // Offline, the load is skipped silently and Countries stays as it was; finally
                // still clears IsBusy.
                if (_connectionService.IsConnected)
                {
                    IsBusy = true;
                    List<GlobalLocationModel> list = await _globalLocationService.GetCountries();
                    // Wrapping the service list in a new ObservableCollection replaces the bound
                    // list in one step.
                    Countries = new ObservableCollection<GlobalLocationModel>(list);
                }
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

        private async Task LoadProvinces(string countryCode)
        {
            try
            {
                // Resets the selection again: if a province was selected, this runs the
                // ProvinceCode setter and its cascade a second time.
                SelectedProvince = null;
                Provinces = new ObservableCollection<GlobalLocationModel>();
                if (_connectionService.IsConnected)
                {
                    IsBusy = true;
                    List<GlobalLocationModel> list = await _globalLocationService.GetProvince(countryCode);
                    // Stale replies are dropped: picking country A then B quickly starts two
                    // loads; if A's reply arrives last, CountryCode is B, the comparison fails and
                    // Provinces keeps B's list or stays empty.
                    if (countryCode == CountryCode)
                        Provinces = new ObservableCollection<GlobalLocationModel>(list);
                }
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

        private async Task LoadDistricts(string countryCode, string provinceCode)
        {
            try
            {
                SelectedDistrict = null;
                Districts = new ObservableCollection<GlobalLocationModel>();
                if (_connectionService.IsConnected)
                {
                    IsBusy = true;
                    List<GlobalLocationModel> list = await _globalLocationService.GetDistrict(countryCode, provinceCode);
                    // Both codes must still match; a reply for an old province or an old country
                    // is discarded.
                    if (countryCode == CountryCode && provinceCode == ProvinceCode)
                        Districts = new ObservableCollection<GlobalLocationModel>(list);
                }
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

        private async Task LoadWards(string countryCode, string districtCode)
        {
            try
            {
                // Needed because the DistrictCode setter nulls WardCode on the model but leaves
                // the selectedWard field as it was.
                SelectedWard = null;
                Wards = new ObservableCollection<GlobalLocationModel>();
                if (_connectionService.IsConnected)
                {
                    IsBusy = true;
                    List<GlobalLocationModel> list = await _globalLocationService.GetWards(countryCode, districtCode);
                    // Only country and district are compared, matching the arguments LoadWards was
                    // given.
                    if (countryCode == CountryCode && districtCode == DistrictCode)
                        Wards = new ObservableCollection<GlobalLocationModel>(list);
                }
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

        private async void OnCancel()
        {
            // Navigation happens only when the user answers yes; a no leaves the form and its
            // entries in place.
            if (await _dialogService.ConfirmDialog(_languageService.GetString("str_CancelConfirmation"),
                _languageService.GetString("str_Yes"), _languageService.GetString("str_No")))
            {
                await _navigationService.NavigateToLogin();
            }
        }

        private async void OnSubmit()
        {
            try
            {
                // Validation runs first, so missing-field dialogs appear even offline; when
                // offline after a passing validation, nothing is sent and no message is shown.
                if (await ValidateRegistrationForm(registrationModel) && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    // If the submit throws, the success dialog and navigation are skipped and the
                    // exception goes to the handler, leaving the form filled for another try.
                    await _registrationService.SubmitRegistrationForm(registrationModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"),
                        _languageService.GetString("str_RegistrationCompleted"), "Ok");
                    await _navigationService.NavigateToLogin();
                }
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
        /// Checks run in a fixed order and stop at the first empty field, so one submit shows at
        /// most one dialog. Example: FullName filled and IdentityNo empty shows the identity-number
        /// message and returns false without checking the rest. Email, the dates and the invitation
        /// code are not checked.
        /// </summary>
        private async Task<bool> ValidateRegistrationForm(RegistrationModel registrationModel)
        {
            // The parameter shadows the field, but OnSubmit passes that same field, so both refer
            // to one model.
            if (string.IsNullOrEmpty(registrationModel.FullName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FullNameRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.IdentityNo))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_IdentityNoRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.IdentityProvider))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_IdentityProviderRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.Adress))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_AddressRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.PhoneNo))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_PhoneNumberRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.JobTitle))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_JobTitleRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.CustomerNo))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_CustomerCodeRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.FarmName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmNameRequired"),
                    "Ok");
                return false;
            }

            // Location codes are checked top down, so a missing country is reported before any
            // lower level.
            if (string.IsNullOrEmpty(registrationModel.CountryCode))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_CountryCodeRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.ProvinceCode))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_ProvinceCodeRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.DistrictCode))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_DistrictCodeRequired"),
                    "Ok");
                return false;
            }

            if (string.IsNullOrEmpty(registrationModel.WardCode))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_WardCodeRequired"),
                    "Ok");
                return false;
            }

            // Reached only when all twelve checked fields are non-empty.
            return true;
        }
    }
}
