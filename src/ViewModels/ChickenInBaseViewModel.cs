/*
 * Backs a chicken-in entry form whose bound properties mostly read and write straight through one
 * shared ChickenInModel. Each constructor resolves its services and subscribes to the breeding and
 * supplier "added" messages. It then starts a background task that loads breedings, then
 * suppliers, then the farm house, in that order. Choosing a breeding or supplier copies its Guid
 * into the model, so a later list load can find and reselect the same item by Guid. Changes to
 * quantity, depth or total price recompute Density and PriceOfFingerling, and IsModelValid checks
 * the entry field by field before saving.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels.Breeding;
using PoutryApps.ViewModels.BreedingSupplier;
using PoutryApps.Views.Breeding;
using PoutryApps.Views.BreedingSuppplier;
using Plugin.Geolocator.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// Subclasses reach the model, the position and the chicken-in and geolocator services through
    /// the protected members; the breeding and supplier services stay private to this class.
    /// </summary>
    public class ChickenInBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IChickenInService _chickenInService;
        protected readonly IGeolocatorService _geolocatorService;
        private readonly IBreedingService _breedingService;
        private readonly IBreedingSupplierService _breedingSupplierService;

        /// <summary>
        /// Holds the form's state for most properties below; the first constructor builds it empty,
        /// the second uses the caller's instance.
        /// </summary>
        protected ChickenInModel ChickenInModel;
        /// <summary>
        /// Filled only by OnInitLocation; it stays at its default until that method has completed
        /// successfully.
        /// </summary>
        protected Position _position;

        /// <summary>
        /// Backing fields for the list and selection properties below; writing these fields
        /// directly skips the change notification and the Guid copying done in the setters.
        /// </summary>
        public ObservableCollection<BreedingModel> _breedings;
        public ObservableCollection<BreedingSupplierModel> _breedingSuppliers;
        public BreedingModel _breeding;
        public BreedingSupplierModel _breedingSupplier;
        /// <summary>
        /// The per-unit price lives only here, not on ChickenInModel, and is derived from
        /// TotalPriceOfFingerling and NoChickenIn.
        /// </summary>
        private decimal _priceOfFingerling;

        public ChickenInBaseViewModel(Page page) : base(page)
        {
            _chickenInService = AppContainer.Resolve<IChickenInService>();
            _breedingService = AppContainer.Resolve<IBreedingService>();
            _breedingSupplierService = AppContainer.Resolve<IBreedingSupplierService>();
            _geolocatorService = AppContainer.Resolve<IGeolocatorService>();

            ChickenInModel = new ChickenInModel();

            // The sender type parameter limits delivery to messages published by
            // BreedingCreateViewModel, so the popup's new breeding is appended to the list and
            // selected here.
            MessagingCenter.Subscribe<BreedingCreateViewModel, BreedingModel>(this, "BreedingAdded", (viewModel, breeding) =>
            {
                OnBreedingAdded(breeding);

            });

            MessagingCenter.Subscribe<BreedingSupplierCreateViewModel, BreedingSupplierModel>(this, "BreedingSupplierAdded", (viewModel, breedingSupplier) =>
            {
                OnBreedingSupplierAdded(breedingSupplier);

            }); 

            // The loads run on a pool thread and the constructor returns before they finish, so
            // the lists can still be null when the page first binds.
            Task.Run(async () =>
            {
                await LoadListBreedings();
                await LoadListBreedingSuppliers();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Editing path: it wraps an existing model, passes the iterator to the base, and does not
        /// resolve the geolocator service.
        /// </summary>
        public ChickenInBaseViewModel(Page page, ChickenInModel chickenInModel, int iterator) : base(page, iterator)
        {
            _chickenInService = AppContainer.Resolve<IChickenInService>();
            _breedingService = AppContainer.Resolve<IBreedingService>();
            _breedingSupplierService = AppContainer.Resolve<IBreedingSupplierService>();
            ChickenInModel = chickenInModel;
            // The farm-house service's cached Guid is set to this entry's house before the
            // background load task starts.
            _farmHouseService.CachedFarmHouseGuid = ChickenInModel.HouseGuid;
            MessagingCenter.Subscribe<BreedingCreateViewModel, BreedingModel>(this, "BreedingAdded", (viewModel, breeding) =>
            {
                OnBreedingAdded(breeding);

            });

            MessagingCenter.Subscribe<BreedingSupplierCreateViewModel, BreedingSupplierModel>(this, "BreedingSupplierAdded", (viewModel, breedingSupplier) =>
            {
                OnBreedingSupplierAdded(breedingSupplier);

            });

            Task.Run(async () =>
            {
                await LoadListBreedings();
                await LoadListBreedingSuppliers();
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// A new Command instance is created each time the property is read.
        /// </summary>
        public ICommand ShowBreedingPopupCommand => new Command(OnShowBreedingPopup);
        private async void OnShowBreedingPopup()
        {
            await Page.Navigation.PushPopupAsync(new BreedingCreateView());
        }

        public ICommand ShowBreedingSupplierPopupCommand => new Command(OnShowBreedingSupplierPopup);
        private async void OnShowBreedingSupplierPopup()
        {
            await Page.Navigation.PushPopupAsync(new BreedingSupplierCreateView());
        }

        /// <summary>
        /// The list is created here when the loads have not assigned one, for example when offline.
        /// Selecting the new item also copies its Guid and name into the model through
        /// SelectedBreeding.
        /// </summary>
        private void OnBreedingAdded(BreedingModel breedingModel)
        {
            if (Breedings == null)
                Breedings = new ObservableCollection<BreedingModel>();
            Breedings.Add(breedingModel);
            SelectedBreeding = breedingModel;
        }

        /// <summary>
        /// Same pattern as OnBreedingAdded: create the list if needed, append the new supplier,
        /// then select it so its Guid reaches the model.
        /// </summary>
        private void OnBreedingSupplierAdded(BreedingSupplierModel breedingSupplierModel)
        {
            if (BreedingSuppliers == null)
                BreedingSuppliers = new ObservableCollection<BreedingSupplierModel>();
            BreedingSuppliers.Add(breedingSupplierModel);
            SelectedBreedingSupplier = breedingSupplierModel;
        }

        public ObservableCollection<BreedingModel> Breedings
        {
            get => _breedings;
            set
            {
                _breedings = value;
                OnPropertyChanged(nameof(Breedings));
            }
        }

        public ObservableCollection<BreedingSupplierModel> BreedingSuppliers
        {
            get => _breedingSuppliers;
            set
            {
                _breedingSuppliers = value;
                OnPropertyChanged(nameof(BreedingSuppliers));
            }
        }

        /// <summary>
        /// Only a non-null value is copied into BreedingGuid and BreedingName. Setting null clears
        /// the selection but leaves the model's previous breeding Guid and name in place.
        /// </summary>
        public BreedingModel SelectedBreeding
        {
            get => _breeding;
            set
            {
                _breeding = value;
                OnPropertyChanged(nameof(SelectedBreeding));
                if (value != null)
                {
                    BreedingGuid = value.Guid;
                    BreedingName = value.BreedingName;
                }
            }
        }

        /// <summary>
        /// Unlike SelectedBreeding, a null value here does clear BreedingSupplierGuid, because of
        /// the null-conditional access.
        /// </summary>
        public BreedingSupplierModel SelectedBreedingSupplier
        {
            get => _breedingSupplier;
            set
            {
                _breedingSupplier = value;
                BreedingSupplierGuid = value?.Guid;
                OnPropertyChanged(nameof(SelectedBreedingSupplier));
            }
        }

        public string Guid
        {
            get => ChickenInModel.Guid;
            set
            {
                ChickenInModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public override string HouseGuid
        {
            get => ChickenInModel.HouseGuid;
            set
            {
                ChickenInModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        } 

        public string HouseName
        {
            get => ChickenInModel.HouseName;
            set
            {
                ChickenInModel.HouseName = value;
                OnPropertyChanged(nameof(HouseName));
            }
        }

        public DateTime TransactionDate
        {
            get => ChickenInModel.TransactionDate;
            set
            {
                ChickenInModel.TransactionDate = value;
                OnPropertyChanged(nameof(TransactionDate));
            }
        }

        public string Note
        {
            get => ChickenInModel.Note;
            set
            {
                ChickenInModel.Note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        /// <summary>
        /// Recalculation runs only for a positive count. Setting 0 stores the 0 but leaves Density
        /// and PriceOfFingerling at their earlier values.
        /// </summary>
        public int NoChickenIn
        {
            get => ChickenInModel.NoChickenIn;
            set
            {
                ChickenInModel.NoChickenIn = value;
                OnPropertyChanged(nameof(NoChickenIn));
                if (value > 0)
                {
                    CalculateDensity();
                    CalculatePriceOfFingerling();
                }
            }
        }

        public string CertNumber
        {
            get => ChickenInModel.CertNumber;
            set
            {
                ChickenInModel.CertNumber = value;
                OnPropertyChanged(nameof(CertNumber));
            }
        }

        public string Supplier
        {
            get => ChickenInModel.Supplier;
            set
            {
                ChickenInModel.Supplier = value;
                OnPropertyChanged(nameof(Supplier));
            }
        }

        public string BreedingName
        {
            get => ChickenInModel.BreedingName;
            set
            {
                ChickenInModel.BreedingName = value;
                OnPropertyChanged(nameof(BreedingName));
            }
        }

        public string BreedingGuid
        {
            get => ChickenInModel.BreedingGuid;
            set
            {
                ChickenInModel.BreedingGuid = value;
                OnPropertyChanged(nameof(BreedingGuid));
            }
        }

        public string BreedingSupplierGuid
        {
            get => ChickenInModel.BreedingSupplierGuid;
            set
            {
                ChickenInModel.BreedingSupplierGuid = value;
                OnPropertyChanged(nameof(BreedingSupplierGuid));
            }
        }


        /// <summary>
        /// A positive total recomputes the unit price. With NoChickenIn still 0,
        /// CalculatePriceOfFingerling yields 0 rather than dividing by zero.
        /// </summary>
        public decimal TotalPriceOfFingerling
        {
            get => ChickenInModel.TotalPriceOfFingerling;
            set
            {
                ChickenInModel.TotalPriceOfFingerling = value;
                OnPropertyChanged(nameof(TotalPriceOfFingerling));
                if (value > 0)
                {
                    CalculatePriceOfFingerling();
                }
            }
        }

        public decimal PriceOfFingerling
        {
            get => _priceOfFingerling;
            set
            {
                _priceOfFingerling = value;
                OnPropertyChanged(nameof(PriceOfFingerling));
            }
        }

        public double Density
        {
            get => ChickenInModel.Density;
            set
            {
                ChickenInModel.Density = value;
                OnPropertyChanged(nameof(Density));
            }
        }

        public double WeightOfFingerling
        {
            get => ChickenInModel.WeightOfFingerling;
            set
            {
                ChickenInModel.WeightOfFingerling = value;
                OnPropertyChanged(nameof(WeightOfFingerling));
            }
        }

        public double Biomas
        {
            get => ChickenInModel.Biomas;
            set
            {
                ChickenInModel.Biomas = value;
                OnPropertyChanged(nameof(Biomas));
            }
        }

        /// <summary>
        /// Unlike Deep, a change of Area only raises the notification and does not call
        /// CalculateDensity.
        /// </summary>
        public override double Area
        {
            get => base.Area;
            set
            {
                base.Area = value;
                OnPropertyChanged(nameof(Area));
            }
        }

        /// <summary>
        /// A positive depth recomputes Density from the current count and area; 0 or a negative
        /// depth leaves Density as it was.
        /// </summary>
        public override double Deep
        {
            get => base.Deep;
            set
            {
                base.Deep = value;
                OnPropertyChanged(nameof(Deep));
                if (value > 0)
                {
                    CalculateDensity();
                }
            }
        }

        /// <summary>
        /// Any failure is replaced by a SystemException whose message is the key
        /// str_PermissionLocationDenied; the caught exception is not attached to it.
        /// </summary>
        protected async Task OnInitLocation()
        {
            try
            {
                _position = await _geolocatorService.GetPosition();
            }
            catch (Exception)
            {

                throw new SystemException("str_PermissionLocationDenied");
            }
        }



        /// <summary>
        /// Does nothing while offline, which leaves Breedings as it was. Errors go to the exception
        /// handler instead of propagating, and IsBusy is cleared in every case.
        /// </summary>
        protected async Task LoadListBreedings()
        {
            try
            {
                IsBusy = true;
                if (_connectionService.IsConnected)
                {
                    var breedings = await _breedingService.GetBreedingsAsync();
                    // ToList takes a snapshot of the service result, so later changes to the
                    // source do not reach the bound collection.
                    Breedings = new ObservableCollection<BreedingModel>(breedings.ToList());
                    if (Breedings.Count > 0)
                    {
                        // This reselects the breeding whose Guid the model already holds, which
                        // matters on the editing path where BreedingGuid comes from the passed-in
                        // model.
                        var breeding = Breedings.FirstOrDefault(b => b.Guid == this.BreedingGuid);
                        if (breeding != null)
                        {
                            SelectedBreeding = breeding;
                        }
                        else
                        {
                            // No match selects a blank BreedingModel, and its Guid and name are
                            // then copied into the model. IsModelValid rejects that state when
                            // that Guid is null or empty.
                            SelectedBreeding = new BreedingModel();
                        }
                    }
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

        /// <summary>
        /// Mirrors LoadListBreedings for suppliers. It shares the same IsBusy flag, which is safe
        /// here because the constructor's task awaits the two loads one after the other.
        /// </summary>
        public async Task LoadListBreedingSuppliers()
        {
            try
            {
                IsBusy = true;
                if (_connectionService.IsConnected)
                {
                    var suppliers = await _breedingSupplierService.GetBreedingSuppliersAsync();

                    BreedingSuppliers = new ObservableCollection<BreedingSupplierModel>(suppliers);
                    if (BreedingSuppliers.Count > 0)
                    {
                        var breedingSupplier = BreedingSuppliers.FirstOrDefault(b => b.Guid == this.BreedingSupplierGuid);
                        if (breedingSupplier != null)
                        {
                            SelectedBreedingSupplier = breedingSupplier;
                        }
                        else
                        {
                            // No Guid match selects a blank supplier, and its Guid replaces
                            // BreedingSupplierGuid.
                            SelectedBreedingSupplier = new BreedingSupplierModel();
                        }
                    }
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

        /// <summary>
        /// Birds per unit of volume, rounded to a whole number with Math.Round's default to-even
        /// rule. For example, 1000 birds with Area 50 and Deep 2 gives 1000 / 100 = 10, and 2.5
        /// would round to 2. A zero area or depth yields 0.
        /// </summary>
        private void CalculateDensity()
        {
            Density = Area == 0 || Deep == 0 ? 0 : Math.Round((double)NoChickenIn / (Area * Deep), 0);
        }

        /// <summary>
        /// Decimal division rounded to a whole unit. For example, a total of 1000 over 3 birds
        /// gives 333.33, which becomes 333; a total of 5,000,000 over 1000 birds gives 5000.
        /// </summary>
        private void CalculatePriceOfFingerling()
        {
            PriceOfFingerling = NoChickenIn == 0 ? 0 : Math.Round(TotalPriceOfFingerling / NoChickenIn, 0);
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, showing one localized dialog
        /// and returning false. The quantity and total price must be positive, while a weight or
        /// biomass of 0 passes. The supplier is not checked.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }

            if (NoChickenIn <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidQuantity"), "Ok");
                return false;
            }


            // This tests the selected object's Guid, not BreedingGuid, so a blank placeholder
            // breeding fails here whenever its Guid is null or empty.
            if (string.IsNullOrEmpty(SelectedBreeding?.Guid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_BreedingNotSelected"), "Ok");
                return false;
            }

            if (TotalPriceOfFingerling <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidTotalPriceOfFingerling"), "Ok");
                return false;
            }

            if (WeightOfFingerling < 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidWeightOfFingerling"), "Ok");
                return false;
            }

            if (Biomas < 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_InvalidBiomas"), "Ok");
                return false;
            }

            return true;
        }

    }
}
