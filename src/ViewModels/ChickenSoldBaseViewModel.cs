/*
 * Backs a chicken-sold form. Every bindable property writes through to one ChickenSoldModel, and
 * the setters for weights, prices, harvesting size and area recompute the derived head count,
 * revenue and weight per area. The new-record constructor subscribes to photo messages from the
 * image view and keeps two lists in step: OrderImages holds paths, NewImages holds base64 uploads,
 * and ImageMapping links a path to its upload index. The edit constructor wraps an existing
 * record, decides from its confirmation status whether update and delete are shown, and disallows
 * image changes. Both constructors load farm houses, breedings and slaughter houses in sequence on
 * a background task.
 */
using PoutrySharedViewModels.Dto;
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.ViewModels;
using PoutryApps.Views;
using Plugin.Geolocator.Abstractions;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChickenSoldBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IChickenSoldService _chickenSoldService;
        protected readonly ISlaughterHouseService _slaughterHouseService;
        protected readonly IBreedingService _breedingService;
        protected readonly IGeolocatorService _geolocatorService;
        protected ChickenSoldModel _chickenSoldModel;

        /// <summary>
        /// Filled only by OnInitLocation.
        /// </summary>
        protected Position _position;
        /// <summary>
        /// Backing field of IsShowUpdateDelete. The edit constructor writes it directly, so that
        /// assignment raises no notification.
        /// </summary>
        public bool isShowUpdateDelete;

        private List<SlaughterHouseModel> _slaughterHouseList;
        private SlaughterHouseModel _selectedSlaughterHouse;
        public List<BreedingModel> _breedings;
        public BreedingModel _breeding;
        /// <summary>
        /// True for new records and false for existing ones. Its only use is being handed to
        /// ChickenSoldImageView.
        /// </summary>
        private bool CanEditImage;

        /// <summary>
        /// Maps a captured photo path to its index in NewImages, so that removing a photo can blank
        /// the matching upload.
        /// </summary>
        public IDictionary<string, int> ImageMapping = new Dictionary<string, int>();

        public ChickenSoldBaseViewModel(Page page) : base(page)
        {
            _chickenSoldService = AppContainer.Resolve<IChickenSoldService>();
            _slaughterHouseService = AppContainer.Resolve<ISlaughterHouseService>();
            _breedingService = AppContainer.Resolve<IBreedingService>();
            _geolocatorService = AppContainer.Resolve<IGeolocatorService>();
            _chickenSoldModel = new ChickenSoldModel();
            CanEditImage = true;

            // Sequential on purpose: breedings are queried with the current HouseGuid, so they are
            // fetched after LoadFarmHouseAsync has run. Slaughter houses come last.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await LoadListBreedings();
                await InitAsync();
            });

            // Only this constructor subscribes, with this view model as subscriber, so view models
            // built for existing records do not react to photo messages.
            Xamarin.Forms.MessagingCenter.Subscribe<ChickenSoldImageViewModel, MediaFile>(
                this,
                "PhotoCaptured",
                (chickenSoldImageViewModel, mediaFile) =>
                {
                    OnPhotoCaptured(mediaFile);

                });


            Xamarin.Forms.MessagingCenter.Subscribe<ChickenSoldImageViewModel, string>(
                this,
                "PhotoRemoved",
                (chickenSoldImageViewModel, path) =>
                {
                    OnPhotoRemoved(path);

                });
        }

        public ChickenSoldBaseViewModel(Page page, ChickenSoldModel chickenSoldModel, int iterator) : base(page, iterator)
        {
            _chickenSoldService = AppContainer.Resolve<IChickenSoldService>();
            _slaughterHouseService = AppContainer.Resolve<ISlaughterHouseService>();
            _breedingService = AppContainer.Resolve<IBreedingService>();

            _chickenSoldModel = chickenSoldModel;
            // The record's house is placed on the farm house service before the background load
            // starts.
            _farmHouseService.CachedFarmHouseGuid = _chickenSoldModel.HouseGuid;

            // Only a Canceled status hides update and delete. Any other status, including null (a
            // null int? never equals the enum value), shows them.
            if (_chickenSoldModel.ConfirmationStatusId == (int)ConfirmationEnum.Canceled)
            {
                isShowUpdateDelete = false;
            }
            else
            {
                isShowUpdateDelete = true;
            }

            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await LoadListBreedings();
                await InitAsync();
            });

            // Set after the load task has been started. It only matters when the picture command
            // opens the image view.
            CanEditImage = false;
        }

        public string Guid
        {
            get { return _chickenSoldModel.Guid; }
            set
            {
                _chickenSoldModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        public int? ConfirmationStatusId
        {
            get { return _chickenSoldModel.ConfirmationStatusId; }
            set
            {
                _chickenSoldModel.ConfirmationStatusId = value;
                OnPropertyChanged(nameof(ConfirmationStatusId));
            }
        }
        public bool IsShowUpdateDelete
        {
            get { return isShowUpdateDelete; }
            set { isShowUpdateDelete = value; OnPropertyChanged(nameof(IsShowUpdateDelete)); }
        }

        public override string HouseGuid
        {
            get { return _chickenSoldModel.HouseGuid; }
            set
            {
                _chickenSoldModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        public DateTime TransactionDate
        {
            get { return _chickenSoldModel.TransactionDate; }
            set
            {
                _chickenSoldModel.TransactionDate = value;
                OnPropertyChanged(nameof(TransactionDate));
            }
        }

        public int NoOfMale
        {
            get { return _chickenSoldModel.NoOfMale; }
            set
            {
                // The old counts are read here because the model is assigned afterwards. The total
                // follows the counts only while it still equals male plus female. For example,
                // with 10 male, 5 female and a total of 15, setting male to 12 gives 17. A total
                // of 20 from the weight calculation stays 20.
                if ((NoOfFemale + NoOfMale > 0) || value > 0)
                {
                    if (TotalQuantity == (NoOfFemale + NoOfMale))
                    {
                        TotalQuantity = value + NoOfFemale;
                    }
                }

                _chickenSoldModel.NoOfMale = value;
                OnPropertyChanged(nameof(NoOfMale));
            }
        }

        public int NoOfFemale
        {
            get { return _chickenSoldModel.NoOfFemale; }
            set
            {
                // Same rule as NoOfMale. When both counts are 0 and the new value is 0 or less,
                // the total is left alone. When both counts and the total are 0, setting female to
                // 4 makes the total 4.
                if ((NoOfFemale + NoOfMale > 0) || value > 0)
                {
                    if (TotalQuantity == (NoOfFemale + NoOfMale))
                    {
                        TotalQuantity = NoOfMale + value;
                    }
                }

                _chickenSoldModel.NoOfFemale = value;
                OnPropertyChanged(nameof(NoOfFemale));
            }
        }

        public string SlaughterHouseGuid
        {
            get { return _chickenSoldModel.SlaughterHouseGuid; }
            set
            {
                _chickenSoldModel.SlaughterHouseGuid = value;
                OnPropertyChanged(nameof(SlaughterHouseGuid));
            }
        }

        public string VehicleNumber
        {
            get { return _chickenSoldModel.VehicleNumber; }
            set
            {
                _chickenSoldModel.VehicleNumber = value;
                OnPropertyChanged(nameof(VehicleNumber));
            }
        }


        public string Note
        {
            get { return _chickenSoldModel.Note; }
            set
            {
                _chickenSoldModel.Note = value;
                OnPropertyChanged(nameof(Note));
            }
        }

        public double HarvestingSize
        {
            get { return _chickenSoldModel.HarvestingSize; }
            set
            {
                _chickenSoldModel.HarvestingSize = value;
                OnPropertyChanged(nameof(HarvestingSize));

                // A size of 0 or less leaves TotalQuantity as it was. CalculateTotalQuantity
                // itself would return 0 for a size of 0.
                if (value > 0)
                {
                    CalculateTotalQuantity();
                }
            }
        }

        public double TotalWeightOfType1
        {
            get { return _chickenSoldModel.TotalWeightOfType1; }
            set
            {
                _chickenSoldModel.TotalWeightOfType1 = value;
                OnPropertyChanged(nameof(TotalWeightOfType1));

                // A weight changes head count, revenue and weight per area, so all three are
                // recomputed, including when a weight is set back to 0.
                if (value >= 0)
                {
                    CalculateTotalQuantity();
                    CalculateTotalPrice();
                    CalculateTotalWeightPerArea();
                }
            }
        }

        public double TotalWeightOfType2
        {
            get { return _chickenSoldModel.TotalWeightOfType2; }
            set
            {
                _chickenSoldModel.TotalWeightOfType2 = value;
                OnPropertyChanged(nameof(TotalWeightOfType2));

                // The same recalculation as for type 1, for the second weight.
                if (value >= 0)
                {
                    CalculateTotalQuantity();
                    CalculateTotalPrice();
                    CalculateTotalWeightPerArea();
                }
            }
        }
        public double TotalWeightOfType3
        {
            get { return _chickenSoldModel.TotalWeightOfType3; }
            set
            {
                _chickenSoldModel.TotalWeightOfType3 = value;
                OnPropertyChanged(nameof(TotalWeightOfType3));

                // The same recalculation as for type 1, for the third weight.
                if (value >= 0)
                {
                    CalculateTotalQuantity();
                    CalculateTotalPrice();
                    CalculateTotalWeightPerArea();
                }
            }
        }

        public decimal PriceOfType1
        {
            get { return _chickenSoldModel.PriceOfType1; }
            set
            {
                _chickenSoldModel.PriceOfType1 = value;
                OnPropertyChanged(nameof(PriceOfType1));

                // Lowering a price to 0 also recomputes TotalRevenue.
                if (value >= 0)
                {
                    CalculateTotalPrice();
                }
            }
        }
        public decimal PriceOfType2
        {
            get { return _chickenSoldModel.PriceOfType2; }
            set
            {
                _chickenSoldModel.PriceOfType2 = value;
                OnPropertyChanged(nameof(PriceOfType2));

                // Like type 1, a price of 0 still recomputes TotalRevenue.
                if (value >= 0)
                {
                    CalculateTotalPrice();
                }
            }
        }

        public decimal PriceOfType3
        {
            get { return _chickenSoldModel.PriceOfType3; }
            set
            {
                _chickenSoldModel.PriceOfType3 = value;
                OnPropertyChanged(nameof(PriceOfType3));

                // Like type 1, a price of 0 still recomputes TotalRevenue.
                if (value >= 0)
                {
                    CalculateTotalPrice();
                }
            }
        }

        /// <summary>
        /// Normally written by CalculateTotalPrice. A value set directly lasts until the next
        /// weight or price change.
        /// </summary>
        public decimal TotalRevenue
        {
            get { return _chickenSoldModel.TotalRevenue; }
            set
            {
                _chickenSoldModel.TotalRevenue = value;
                OnPropertyChanged(nameof(TotalRevenue));
            }
        }

        public double TotalWeightPerArea
        {
            get { return _chickenSoldModel.TotalWeightPerArea; }
            set
            {
                _chickenSoldModel.TotalWeightPerArea = value;
                OnPropertyChanged(nameof(TotalWeightPerArea));
            }
        }

        /// <summary>
        /// Written by CalculateTotalQuantity and by the male and female setters, so whichever runs
        /// last wins.
        /// </summary>
        public int TotalQuantity
        {
            get { return _chickenSoldModel.TotalQuantity; }
            set
            {
                _chickenSoldModel.TotalQuantity = value;
                OnPropertyChanged(nameof(TotalQuantity));
            }
        }

        public List<string> OrderImages
        {
            get { return _chickenSoldModel.OrderImages; }
            set
            {
                _chickenSoldModel.OrderImages = value;
                OnPropertyChanged(nameof(OrderImages));
            }
        }

        public List<FileDto> NewImages
        {
            get { return _chickenSoldModel.NewImages; }
            set
            {
                _chickenSoldModel.NewImages = value;
                OnPropertyChanged(nameof(NewImages));
            }
        }

        public List<SlaughterHouseModel> SlaughterHouseList
        {
            get { return _slaughterHouseList; }
            set
            {
                _slaughterHouseList = value;
                OnPropertyChanged(nameof(SlaughterHouseList));
            }
        }

        public SlaughterHouseModel SelectedSlaughterHouse
        {
            get { return _selectedSlaughterHouse; }
            set
            {
                // An unchanged selection is ignored. Clearing the selection stores an empty
                // string, which IsNullOrEmpty checks treat as no slaughter house.
                if (_selectedSlaughterHouse != value)
                {
                    _selectedSlaughterHouse = value;
                    OnPropertyChanged(nameof(SelectedSlaughterHouse));

                    if (value != null)
                    {
                        SlaughterHouseGuid = value.Guid;
                    }
                    else
                    {
                        SlaughterHouseGuid = string.Empty;
                    }
                }
            }
        }


        public List<BreedingModel> Breedings
        {
            get { return _breedings; }
            set
            {
                _breedings = value;
                OnPropertyChanged(nameof(Breedings));
            }
        }

        public BreedingModel SelectedBreeding
        {
            get { return _breeding; }
            set
            {
                // There is no equality guard here. A null value clears both BreedingGuid and
                // BreedingName through the null-conditional access.
                _breeding = value;
                OnPropertyChanged(nameof(SelectedBreeding));
                BreedingGuid = value?.Guid;
                BreedingName = value?.BreedingName;
            }
        }
        public string BreedingGuid
        {
            get { return _chickenSoldModel.BreedingGuid; }
            set
            {
                _chickenSoldModel.BreedingGuid = value;
                OnPropertyChanged(nameof(BreedingGuid));
            }
        }

        public string BreedingName
        {
            get { return _chickenSoldModel.BreedingName; }
            set
            {
                _chickenSoldModel.BreedingName = value;
                OnPropertyChanged(nameof(BreedingName));
            }
        }
        public override double Area
        {
            get { return base.Area; }
            set
            {
                base.Area = value;
                OnPropertyChanged(nameof(Area));
                // An area of 0 or less leaves TotalWeightPerArea unchanged.
                if (value > 0)
                {
                    CalculateTotalWeightPerArea();
                }
            }
        }

        public async Task InitAsync()
        {
            if (_connectionService.IsConnected)
            {
                try
                {
                    IsBusy = true;
                    // A slaughter house is preselected only when the record already carries a
                    // SlaughterHouseGuid, so a new record starts with none. If nothing matches,
                    // FirstOrDefault gives null, which the setter ignores while the selection is
                    // still null.
                    SlaughterHouseList = await _slaughterHouseService.GetSlaughterHousesAsync();

                    if (_slaughterHouseList.Count > 0 && !string.IsNullOrEmpty(SlaughterHouseGuid))
                    {
                        SelectedSlaughterHouse = SlaughterHouseList.FirstOrDefault(cr => cr.Guid == SlaughterHouseGuid);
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
        }

        /// <summary>
        /// Any failure from the geolocator becomes a SystemException whose message is a resource
        /// key, and the original exception is not attached. Callers must catch it.
        /// </summary>
        protected async Task OnInitLocation()
        {
            try
            {
                _position = await _geolocatorService.GetPosition();
            }
            catch (Exception)
            {
                throw new SystemException("str_PermissionLocationDenied"
                    );
            }
        }
        public async Task LoadListBreedings()
        {
            try
            {
                // IsBusy is raised before the connection check, so it also flips briefly when
                // offline. Each loader toggles IsBusy on its own, so it drops to false between the
                // sequential loads.
                IsBusy = true;
                if (_connectionService.IsConnected)
                {
                    Breedings = await _breedingService.GetBreedingsByFarmHouseGuid(HouseGuid);

                    if (Breedings.Count > 0)
                    {
                        // The record's stored breeding is preferred. When it is absent or unset,
                        // the first breeding is selected, and the setter writes that breeding's
                        // Guid and name into the model in its place.
                        var breeding = Breedings.FirstOrDefault(b => b.Guid == BreedingGuid);
                        if (breeding != null)
                        {
                            SelectedBreeding = breeding;
                        }
                        else
                        {
                            SelectedBreeding = Breedings[0];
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

        public ICommand PictureCommand => new Command(OnPictureAsync);

        private void CalculateTotalQuantity()
        {
            // Example: weights 1000 + 500 + 0 = 1500 and a harvesting size of 2500 give 1500 *
            // 1000 / 2500 = 600. Rounding to one decimal happens before the int cast, so 599.96
            // rounds to 600.0 and becomes 600, while 599.94 rounds to 599.9 and is truncated to
            // 599.
            TotalQuantity = HarvestingSize == 0 ? 0 : (int)Math.Round(((TotalWeightOfType1 + TotalWeightOfType2 + TotalWeightOfType3) * 1000 / HarvestingSize), 1);
        }

        private void CalculateTotalWeightPerArea()
        {
            // Example: 1500 total weight over an area of 1200 is 1.25. Math.Round defaults to
            // rounding halves to even, so this gives 1.2. An area of 0 gives 0 instead of
            // dividing.
            TotalWeightPerArea = Area == 0 ? 0 : Math.Round(((TotalWeightOfType1 + TotalWeightOfType2 + TotalWeightOfType3) / Area), 1);
        }
        private void CalculateTotalPrice()
        {
            // Each double weight is cast to decimal before multiplying by its decimal price. For
            // example, 1000 * 2.5 + 500 * 3 + 0 * 0 = 4000.
            TotalRevenue = (decimal)TotalWeightOfType1 * PriceOfType1 +
                           (decimal)TotalWeightOfType2 * PriceOfType2 +
                           (decimal)TotalWeightOfType3 * PriceOfType3;
        }

        private async void OnPictureAsync()
        {
            // A tap while any loader is busy is ignored. The image view receives the OrderImages
            // list itself together with the edit flag.
            if (!IsBusy)
            {
                var chickenSoldImageView = new ChickenSoldImageView(OrderImages, CanEditImage);

                await _navigationService.NavigateToAsync(Page, chickenSoldImageView);
            }
        }

        /// <summary>
        /// Checks run in order: house, breeding, harvesting size, total weight, then total price.
        /// Only the first failure shows a dialog. The weight and price checks use sums, so one type
        /// with a positive value is enough. For example, prices 0, 0 and 5 pass.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(HouseGuid))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_FarmHouseNotSelected"),
                    "Ok");

                return false;
            }

            if (string.IsNullOrEmpty(BreedingGuid))
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_BreedingNotSelected"),
                    "Ok");

                return false;
            }

            if (HarvestingSize <= 0)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_InvalidHarvestingSize"),
                    "Ok");

                return false;
            }

            if ((TotalWeightOfType1 + TotalWeightOfType2 + TotalWeightOfType3) <= 0)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_InvalidTotalWeight"),
                    "Ok");

                return false;
            }

            if ((PriceOfType1 + PriceOfType2 + PriceOfType3) <= 0)
            {
                await _dialogService.ShowDialog(
                    _languageService.GetString("str_Failure"),
                    _languageService.GetString("str_InvalidPrice"),
                    "Ok");

                return false;
            }

            return true;
        }

        private void OnPhotoCaptured(MediaFile mediaFile)
        {
            // The path goes into OrderImages first. The same path then becomes the key that links
            // it to its upload entry.
            OrderImages.Add(mediaFile.Path);

            using (var memoryStream = new MemoryStream())
            {
                // The whole photo is read into memory and base64 encoded for upload, so memory use
                // grows with the image size.
                mediaFile.GetStream().CopyTo(memoryStream);

                NewImages.Add(new FileDto
                {
                    Base64Content = Convert.ToBase64String(memoryStream.ToArray()),
                    FileName = Path.GetFileName(mediaFile.Path)
                });

                // The index is the position just appended in NewImages. A path already present in
                // ImageMapping makes Add throw.
                ImageMapping.Add(mediaFile.Path, NewImages.Count - 1);
            }
        }

        private void OnPhotoRemoved(string path)
        {
            if (OrderImages.Count == 1)
            {
                OrderImages.Clear();
            }
            else
            {
                OrderImages.Remove(path);
            }

            // The upload entry is set to null instead of removed, so indexes stored for later
            // photos stay valid. For example, if photos A and B sit at 0 and 1, removing A leaves
            // [null, B] and B still maps to 1.
            NewImages[ImageMapping[path]] = null;
        }
    }
}
