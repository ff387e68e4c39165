/*
 * Backs the vaccine schedule create and detail screens. A shared base view model maps three
 * medication slots, a day-old value and a set of selected house guids onto one
 * VaccineScheduleModel. Two subclasses either save it as a new record or update or delete an
 * existing one. A medication is picked by setting SelectedPopup to a slot number and opening a
 * search popup; the popup's choice arrives through the "MedicationFiltered" message, and
 * SelectedMedication routes it into that slot. Taps on the house checklist toggle guids in
 * ListHouseGuid, and each save, edit or delete ends by broadcasting the model through
 * MessagingCenter.
 */
using PoutryApps.Models;
using PoutryApps.Views.Medication.MedicationDetail;
using PoutryApps.Models.Reports;
using PoutryApps.Services.Data;
using PoutryApps.Services.Data.Reports;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PoutryApps.Builders;
using PoutryApps.Services.General;
using Rg.Plugins.Popup.Extensions;

namespace PoutryApps.ViewModels.Report
{
    /// <summary>
    /// Keeps all form state on VaccineScheduleModel. Most properties below read and write straight
    /// through to it and raise a change notification, so the model object is what gets validated
    /// and handed to the service.
    /// </summary>
    public class VaccineScheduleBaseViewModel: PoutryAppViewModel, IModelValidation
    {
        #region Attributes
        protected readonly IVaccineScheduleService _vaccineScheduleService;
        protected readonly IMedicationService _medicationService;
        /// <summary>
        /// Read on every access by the forwarding properties, so both constructors assign it before
        /// anything else touches them.
        /// </summary>
        public VaccineScheduleModel _vaccineScheduleModel;
        readonly ISettingService _settingService;
        /// <summary>
        /// Holds the tapped checklist row only while the tap is handled; the setter resets it to
        /// null afterwards.
        /// </summary>
        public FarmHouseCheckListViewModel _selectedFarmHouseChecklist;
        public ObservableCollection<FarmHouseCheckListViewModel> _farmHouseCheckLists;
        /// <summary>
        /// Shared backing field for SelectedMedication and SelectedMedication1, 2 and 3, so each of
        /// those getters returns whichever of them was set last.
        /// </summary>
        public MedicationModel _selectedMedication;
        List<MedicationModel> _medicationList;
        /// <summary>
        /// Slot number 1 to 3 that the next popup result is written into. It is 0 until a popup
        /// command runs, and with 0 a non-null SelectedMedication fills no slot.
        /// </summary>
        int _selectedPopup;
        #endregion

        #region Constructor
        public VaccineScheduleBaseViewModel(Xamarin.Forms.Page page) : base(page)
        {
            _vaccineScheduleService = AppContainer.Resolve<IVaccineScheduleService>();
            _medicationService = AppContainer.Resolve<IMedicationService>();     
            _settingService = AppContainer.Resolve<ISettingService>();

            // The create path starts from an empty model stamped with the current farm guid from
            // settings.
            VaccineScheduleModel = new VaccineScheduleModel();
            VaccineScheduleModel.FarmGuid = _settingService.FarmGuidSetting;
            
            //Listen the MedicationId and Name when it is input is selected in the popup
            MessagingCenter.Subscribe<MedicationListSearchViewModel, MedicationModel>(this, "MedicationFiltered", (medicationSearchViewModel, medicationModel) =>
            {
                // Every subscribed instance receives each MedicationFiltered message, and the
                // value of SelectedPopup at that moment decides which slot the medication lands
                // in.
                OnMedicationFiltered(medicationModel);
            }, null);
      
            // Runs on a thread pool thread without being awaited, so the constructor returns
            // before the checklist exists and FarmHouseCheckLists stays null until it is assigned.
            // Medications are not loaded on this path, so MedicationList stays null.
            Task.Run(async () =>
            {
               await LoadFarmHouseAsync(); 
               // Runs only after the houses are loaded, because the false branch builds the
               // checklist from FarmHouseList with every house unticked.
               await GetFarmHouseCheckList(false);
               
            });

        }

        /// <summary>
        /// iterator is only passed on to the base constructor.
        /// </summary>
        public VaccineScheduleBaseViewModel(Page page, VaccineScheduleModel vaccineScheduleModel, int iterator): base(page, iterator)
        {
            _vaccineScheduleService = AppContainer.Resolve<IVaccineScheduleService>();
            _medicationService = AppContainer.Resolve<IMedicationService>();     
            _settingService = AppContainer.Resolve<ISettingService>();

            VaccineScheduleModel = vaccineScheduleModel; 
            // The caller's model object itself is used and its FarmGuid overwritten, so edits on
            // this screen change that same instance.
            vaccineScheduleModel.FarmGuid = _settingService.FarmGuidSetting;
            //Listen the MedicationId and Name when it is input is selected in the popup
            MessagingCenter.Subscribe<MedicationListSearchViewModel, MedicationModel>(this, "MedicationFiltered", (medicationSearchViewModel, medicationModel) =>
            {
                OnMedicationFiltered(medicationModel);
            }, null);

            // The three awaits run in order: houses, then medications, then the checklist and
            // stored house guids. The lookups below depend on MedicationList from the second step.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
                await LoadMedicationList();               
                await GetFarmHouseCheckList(true);
                
                if(MedicationList.Count > 0)
                {
                    // Matches by exact medication name. A name with no match yields null, and the
                    // slot setter then clears that slot; for example, a MedicationName2 of "X"
                    // that is absent from the list leaves MedicationGuid2 and MedicationName2
                    // empty. After all three lines the shared field holds slot 3's match.
                    SelectedMedication1 = MedicationList.FirstOrDefault(m => m.MedicationName == vaccineScheduleModel.MedicationName1);
                    SelectedMedication2 = MedicationList.FirstOrDefault(m => m.MedicationName == vaccineScheduleModel.MedicationName2);
                    SelectedMedication3 = MedicationList.FirstOrDefault(m => m.MedicationName == vaccineScheduleModel.MedicationName3);
                }
                
                 
            });
        }

        #endregion

        #region Methods

       
         /// <summary>
         /// Passes the popup's choice through the SelectedMedication setter, which writes it into
         /// the slot chosen by SelectedPopup.
         /// </summary>
         void OnMedicationFiltered(MedicationModel medicationModel)
        {
            SelectedMedication = medicationModel;
        }

        /// <summary>
        /// get or set ListHouseGuid
        /// </summary>
        public List<string> ListHouseGuid
        {
            get
            {
                return VaccineScheduleModel.ListHouseGuid;
            }
            set
            {
                // Only replacing the list raises a change. Adding to or removing from it, as the
                // checklist setter does, raises none.
                VaccineScheduleModel.ListHouseGuid = value;
                OnPropertyChanged(nameof(ListHouseGuid));
            }
        }


        /// <summary>
        /// get or set SelectedPopup
        /// </summary>
        public int SelectedPopup
        {
            get
            {
                return _selectedPopup;
            }
            set
            {
                _selectedPopup = value;
                OnPropertyChanged(nameof(SelectedPopup));
            }
        }

        /// <summary>
        /// get or set MedicationList
        /// </summary>
        public List<MedicationModel> MedicationList
        {
            get
            {
                return _medicationList;
            }
            set
            {
                _medicationList = value;
                OnPropertyChanged(nameof(MedicationList));
            }
        }

        /// <summary>
        /// get or set VaccineScheduleModel
        /// </summary>
        public VaccineScheduleModel VaccineScheduleModel
        {
            get
            {
                return _vaccineScheduleModel;
            }
            set
            {
                // Raises no change notification, so bindings to the forwarding properties are not
                // refreshed when the model is swapped.
                _vaccineScheduleModel = value;
            }
        }
    
        /// <summary>
        /// get or set SelectedMedication
        /// </summary>
        public MedicationModel SelectedMedication
        {
            get
            {
                return _selectedMedication;
            }        
            set 
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof(SelectedMedication));

                // A non-null value fills only the slot named by SelectedPopup. For example,
                // SelectedPopup 2 with a medication whose Guid is g copies g to MedicationGuid2
                // and its name to MedicationName2; any other SelectedPopup value fills nothing.
                // Null clears all three slots, not just the current one.
                if(value != null)
                {
                    if(SelectedPopup == 1)
                    {
                        MedicationGuid1 = value.Guid;
                        MedicationName1 = value.MedicationName;
                    }
                    if (SelectedPopup == 2)
                    {
                        MedicationGuid2 = value.Guid;
                        MedicationName2 = value.MedicationName;
                    }
                    if(SelectedPopup == 3)
                    {
                        MedicationGuid3 = value.Guid;
                        MedicationName3 = value.MedicationName;
                    }
                }
                else
                {
                    MedicationGuid1 = string.Empty;
                    MedicationGuid2 = string.Empty;
                    MedicationGuid3 = string.Empty;
                    MedicationName1 = string.Empty;
                    MedicationName2 = string.Empty;
                    MedicationName3 = string.Empty;
                }
            
            }
        }

        /// <summary>
        /// get or set SelectedMedication1
        /// </summary>
        public MedicationModel SelectedMedication1
        {
            get
            {
                return _selectedMedication;
            }
            // Unlike SelectedMedication, this setter ignores SelectedPopup and always writes its
            // own slot, and null clears only that slot. The detail constructor uses it to restore
            // the stored medication.
            set
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof (SelectedMedication1));

                if(value != null)
                {
                    MedicationGuid1 = value.Guid;
                    MedicationName1 = value.MedicationName;
                }
                else
                {
                    MedicationGuid1 = string.Empty;
                    MedicationName1 = string.Empty;
                }      
                 
             }
        }

        /// <summary>
        /// get or set SelectedMedication2
        /// </summary>
        public MedicationModel SelectedMedication2
        {
            get
            {
                return _selectedMedication;
            }
            // Same rule as SelectedMedication1, applied to slot 2.
            set
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof(SelectedMedication2));

                if (value != null)
                {
                    MedicationGuid2 = value.Guid;
                    MedicationName2 = value.MedicationName;
                }
                else
                {
                    MedicationGuid2 = string.Empty;
                    MedicationName2 = string.Empty;
                }
                
            }
        }

        /// <summary>
        /// get or set SelectedMedication3
        /// </summary>
        public MedicationModel SelectedMedication3
        {
            get
            {
                return _selectedMedication;
            }
            // Same rule as SelectedMedication1, applied to slot 3.
            set
            {
                _selectedMedication = value;
                OnPropertyChanged(nameof(SelectedMedication3));

                if (value != null)
                {
                    MedicationGuid3 = value.Guid;
                    MedicationName3 = value.MedicationName;
                }
                else
                {
                    MedicationGuid3 = string.Empty;
                    MedicationName3 = string.Empty;

                }
        }
        }
        /// <summary>
        /// get or set Guid 
        /// </summary>
        public string Guid
        {
            get
            {
                return VaccineScheduleModel.Guid;
            }
            set
            {
                // The create path writes the service-assigned guid here after saving, and the
                // detail path uses it to fetch and delete the stored schedule.
                VaccineScheduleModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        /// <summary>
        /// get or set HouseGuid 
        /// </summary>
        public override string HouseGuid
        {
            get
            {
                return VaccineScheduleModel.HouseGuid;
            }
            set
            {
                // Overrides the base property so the value is kept on VaccineScheduleModel.
                VaccineScheduleModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }
  
        /// <summary>
        /// get or set MedicationName1 
        /// </summary>
        public string MedicationName1
        {
            get
            {
                return VaccineScheduleModel.MedicationName1;
            }
            set
            {
                VaccineScheduleModel.MedicationName1 = value;
                OnPropertyChanged(nameof(MedicationName1));
            }
        }

        /// <summary>
        /// get or set MedicationName2 
        /// </summary>
        public string MedicationName2
        {
            get
            {
                return VaccineScheduleModel.MedicationName2;
            }
            set
            {
                VaccineScheduleModel.MedicationName2 = value;
                OnPropertyChanged(nameof(MedicationName2));
            }
        }

        /// <summary>
        /// get or set MedicationName3 
        /// </summary>
        public string MedicationName3
        {
            get
            {
                return VaccineScheduleModel.MedicationName3;
            }
            set
            {
                VaccineScheduleModel.MedicationName3 = value;
                OnPropertyChanged(nameof(MedicationName3));
            }
        }

        /// <summary>
        /// get or set DayOld 
        /// </summary>
        public int DayOld
        {
            get
            {
                return VaccineScheduleModel.DayOld;
            }
            set
            {
                // IsModelValid rejects values of 0 or below, and ClearForm sets this back to 0.
                VaccineScheduleModel.DayOld = value;
                OnPropertyChanged(nameof(DayOld));
            }
        }

        /// <summary>
        /// get or set MedicationGuid1 
        /// </summary>
        public string MedicationGuid1
        {
            get
            {
                return VaccineScheduleModel.MedicationGuid1;
            }
            set
            {
                // IsModelValid requires this slot to be non-empty, while slots 2 and 3 may stay
                // empty.
                VaccineScheduleModel.MedicationGuid1 = value;
                OnPropertyChanged(nameof(MedicationGuid1));
            }
        }

        /// <summary>
        /// get or set MedicationGuid2 
        /// </summary>
        public string MedicationGuid2
        {
            get
            {
                return VaccineScheduleModel.MedicationGuid2;
            }
            set
            {
                VaccineScheduleModel.MedicationGuid2 = value;
                OnPropertyChanged(nameof(MedicationGuid2));
            }
        }

        /// <summary>
        /// get or set MedicationGuid3 
        /// </summary>
        public string MedicationGuid3
        {
            get
            {
                return VaccineScheduleModel.MedicationGuid3;
            }
            set
            {
                VaccineScheduleModel.MedicationGuid3 = value;
                OnPropertyChanged(nameof(MedicationGuid3));
            }
        }
        #region Commands
       
        /// <summary>
        /// get ShowPopupCommand1
        /// </summary>
        public ICommand ShowPopupCommand1 => new Command(OnShowPopup1);


        /// <summary>
        /// get ShowPopupCommand2
        /// </summary>
        public ICommand ShowPopupCommand2 => new Command(OnShowPopup2);


        /// <summary>
        /// get ShowPopupCommand3
        /// </summary>
        public ICommand ShowPopupCommand3 => new Command(OnShowPopup3);

        /// <summary>
        /// Each get builds a new Command, like the other command properties here.
        /// </summary>
        public ICommand DeleteMediaction1 => new Command(OnDeleteMediaction1);
        public ICommand DeleteMediaction2 => new Command(OnDeleteMediaction2);
        public ICommand DeleteMediaction3 => new Command(OnDeleteMediaction3);

        async void OnShowPopup1()
        {
            // Set before the popup opens so that the MedicationFiltered message sent from the
            // popup lands in slot 1.
            SelectedPopup = 1;
            await Page.Navigation.PushPopupAsync(new MedicationSearchView(2));
        }

       async void OnShowPopup2()
        {
            // Set before the popup opens so that the popup's result lands in slot 2.
            SelectedPopup = 2;
            await Page.Navigation.PushPopupAsync(new MedicationSearchView(2));
        }

        async  void OnShowPopup3()
        {
            // Set before the popup opens so that the popup's result lands in slot 3.
            SelectedPopup = 3;
            await Page.Navigation.PushPopupAsync(new MedicationSearchView(2));
        }

        /// <summary>
        /// Clears only this slot's name and guid. The shared selected-medication field keeps its
        /// last value.
        /// </summary>
        void OnDeleteMediaction1()
        {
            MedicationName1 = String.Empty;
            MedicationGuid1 = String.Empty;
        }

        void OnDeleteMediaction2()
        {
            MedicationName2 = String.Empty;
            MedicationGuid2 = String.Empty;
        }

        void OnDeleteMediaction3()
        {
            MedicationName3 = String.Empty;
            MedicationGuid3 = String.Empty;
        }

        #endregion

        #region FarmHouseCheckList Methods
        /// <summary>
        /// get or set FarmHouseCheckLists 
        /// </summary>
        public ObservableCollection<FarmHouseCheckListViewModel> FarmHouseCheckLists
        {
            get
            {
                return _farmHouseCheckLists;
            }
            set
            {
                _farmHouseCheckLists = value;
                OnPropertyChanged(nameof(FarmHouseCheckLists));
            }
        }

        /// <summary>
        /// get or set SelectedFarmHouseChecklist 
        /// </summary>
        public FarmHouseCheckListViewModel SelectedFarmHouseChecklist
        {
            get
            {
                return _selectedFarmHouseChecklist;
            }
            set
            {
                // Works as a tap toggle rather than a stored selection. The tapped item flips, its
                // guid is added to or removed from ListHouseGuid, and the field is then reset to
                // null so the same row can be tapped again.
                _selectedFarmHouseChecklist = value;

                if (value != null)
                {
                    // The value must be an item of FarmHouseCheckLists, because its index is used
                    // directly in the write that follows.
                    var selectedItem = FarmHouseCheckLists.IndexOf(value);

                    // Writing the item back to its own index makes the ObservableCollection raise
                    // a replace notification, which redraws the row with the flipped IsSelected.
                    SelectedFarmHouseChecklist.IsSelected = !_selectedFarmHouseChecklist.IsSelected;
                  
                    //Refresh ItemSource
                    FarmHouseCheckLists[selectedItem] = SelectedFarmHouseChecklist;

                    if (FarmHouseCheckLists.IndexOf(value) > -1)
                    {
                        // Matching uses Contains, so a stored guid that holds the tapped guid as a
                        // substring counts as present. For example, with ListHouseGuid empty,
                        // tapping house A flips it to selected and adds A. Tapping A again flips
                        // it back, finds A, removes it and forces IsSelected to false.
                        var result = ListHouseGuid.FirstOrDefault(s => s.Contains(value.HouseGuid));

                        if (string.IsNullOrEmpty(result))
                        {
                            ListHouseGuid.Add(value.HouseGuid);
                        }
                        else
                        {
                            ListHouseGuid.Remove(result);
                            value.IsSelected = false;
                        }
                                              
                    }
                    // Re-entering the setter with null only clears the field and raises a change,
                    // so the outer call then raises the same notification a second time.
                    SelectedFarmHouseChecklist = null;
                }

                OnPropertyChanged(nameof(SelectedFarmHouseChecklist));
            }
        }
        #endregion

        /// <summary>
        /// Method to Load Medication list
        /// </summary>
        private async Task LoadMedicationList()
        {
            try
            {
                IsBusy = true;
              
                // On failure the handler receives the exception and MedicationList keeps its
                // previous value, which is null on a fresh instance.
                MedicationList = await _medicationService.GetMedicationsByTypeIdAsync(2);
                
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
        /// With false, every house from FarmHouseList is listed unticked. With true, the stored
        /// schedule with the model's Guid is fetched and the houses whose guid appears in its
        /// ListHouseGuid are ticked.
        /// </summary>
        async Task GetFarmHouseCheckList(bool isCreate)
        {
            try
            {
                // LoadMedicationList turns IsBusy off before this call sets it again, since the
                // detail constructor awaits the two in sequence.
                IsBusy = true;

                var farmHouse = new List<FarmHouseCheckListViewModel>();

                if (!isCreate)
                {
                    var list = FarmHouseList.Select(f => new FarmHouseCheckListViewModel()
                    {
                        HouseGuid = f.HouseGuid,
                        HouseName = f.HouseName,
                        IsSelected = false,
                    }).ToList();

                    FarmHouseCheckLists = new ObservableCollection<FarmHouseCheckListViewModel>(list);
                    // Returning inside try still runs finally, so IsBusy is reset on this branch
                    // too.
                    return;
                }
                

                var vaccine = await _vaccineScheduleService.GetVaccineScheduleByGuid(VaccineScheduleModel.Guid);
                
    
                //Sets the Boolean value to the SelectedItem from FarmHouse
                if (vaccine != null)
                {
                    for (int i=0; i< FarmHouseList.Count; i++)
                    {
                        // Uses exact equality, unlike the toggle's Contains. For example, houses
                        // A, B and C with stored guids [B] give A unticked, B ticked and C
                        // unticked.
                        var list = vaccine.ListHouseGuid.FirstOrDefault(v => v == FarmHouseList[i].HouseGuid);
                        var farm = new FarmHouseCheckListViewModel();

                        farm.HouseGuid = FarmHouseList[i].HouseGuid;
                        farm.HouseName = FarmHouseList[i].HouseName;  
                        
                        if(list != null)
                        {
                            farm.IsSelected = true;
                        }
                        else
                        {
                            farm.IsSelected = false;
                        }

                        farmHouse.Add(farm);
                    }

                    // The model's ListHouseGuid now refers to the stored list object, so later
                    // checklist taps add to and remove from that list directly.
                    ListHouseGuid = vaccine.ListHouseGuid; 
                }
                // If no stored schedule is found, the checklist becomes empty and ListHouseGuid
                // keeps its earlier value.
                FarmHouseCheckLists = new ObservableCollection<FarmHouseCheckListViewModel>(farmHouse);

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
        /// Validates if the model is valid
        /// </summary>
        /// <returns>boolean</returns>
        public async Task<bool> IsModelValid()
        {
            //View model validation
            if (DayOld <= 0)
            {
                // The checks run in order and stop at the first failure. With DayOld 0 and no
                // medication, only the day-old message appears.
                await _dialogService.ShowDialog(_languageService.GetString("str_Notification"), _languageService.GetString("str_EnterDayOld"), "Ok");


                return false;

            }

            if (String.IsNullOrEmpty(MedicationGuid1))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Notification"), _languageService.GetString("str_MedicationEmpty"), "Ok");


                return false;
            }

            // At least one ticked house is required, and a null list fails the same way as an
            // empty one.
            if (ListHouseGuid == null || ListHouseGuid.Count <= 0)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");


                return false;
            }

            return true;
        }
        #endregion
    }

    /// <summary>
    /// Starts from a new model and, after a successful save, empties the medication slots and the
    /// day-old value so another entry can be made.
    /// </summary>
    public class VaccineScheduleCreateViewModel : VaccineScheduleBaseViewModel
    {
        #region Constructor
        public VaccineScheduleCreateViewModel(Xamarin.Forms.Page page) : base(page)
        {
                 
        }
        #endregion

        #region Commands
       
        /// <summary>
        /// get RegisterVaccine
        /// </summary>
        public ICommand RegisterVaccine => new Command(OnRegisterVaccine);

        #endregion

        #region Methods
        /// <summary>
        /// Methods to register Vaccine Schedule
        /// </summary>
        async void OnRegisterVaccine()
        {
            try
            {
                
                // Validation runs before IsBusy is set, so its dialogs appear without the busy
                // state.
                var isModelValid = await IsModelValid();


                if (isModelValid)
                {
                    IsBusy = true;

                    var vaccineSchedule = await _vaccineScheduleService.CreateVaccineScheduleAsync(VaccineScheduleModel);

                    // The returned guid is copied onto the model before the broadcast, so
                    // subscribers receive the stored identity.
                    this.Guid = vaccineSchedule.Guid;

                    // The message carries this view model's own model object, which ClearForm
                    // empties right afterwards, so a subscriber that keeps the reference sees
                    // those cleared values.
                    MessagingCenter.Send<VaccineScheduleCreateViewModel, VaccineScheduleModel>(this, "VaccineScheduleAdded", VaccineScheduleModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    ClearForm();
                    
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
        /// This resets the three medications and DayOld to 0. ListHouseGuid keeps its value.
        /// </summary>
        public void ClearForm()
        {
            // Guid also keeps the last saved value, and the checklist ticks are not reset.
            this.MedicationName1 = String.Empty;
            this.MedicationName2 = String.Empty;
            this.MedicationName3 = String.Empty;
            this.MedicationGuid1 = String.Empty;
            this.MedicationGuid2 = String.Empty;
            this.MedicationGuid3 = String.Empty;
            this.DayOld = 0;
        }


        #endregion

    }

    /// <summary>
    /// Edits an existing schedule. The base constructor loads its stored house guids and medication
    /// matches, and the commands here update or delete it.
    /// </summary>
    public class VaccineScheduleDetailViewModel : VaccineScheduleBaseViewModel
    {
        #region Constructor
        public VaccineScheduleDetailViewModel(Page page, VaccineScheduleModel vaccineScheduleModel, int iterator) : base(page, vaccineScheduleModel, iterator)
        {
        }
        #endregion

        #region Commands

        /// <summary>
        /// get DeleteVaccineScheduleCommand
        /// </summary>
        public ICommand DeleteVaccineScheduleCommand => new Command(OnDeleteAsync);


        /// <summary>
        /// get UpdateVaccineScheduleCommand
        /// </summary>
        public ICommand UpdateVaccineScheduleCommand=> new Command(OnUpdateAsync);

        #endregion

        #region Methods

        /// <summary>
        /// Method to update Vaccine Schedule
        /// </summary>
        private async void OnUpdateAsync()
        {
            try
            {
               var isModelValid = await IsModelValid();

                // When offline the update is skipped without a message, after validation has
                // already run.
                if (isModelValid && _connectionService.IsConnected)
                {
                    IsBusy = true;
                   
                    await _vaccineScheduleService.EditVaccineScheduleAsync(VaccineScheduleModel);
                    // The broadcast and dialog happen only after the service call returns. A
                    // thrown exception skips them and goes to the handler.
                    MessagingCenter.Send<VaccineScheduleDetailViewModel, VaccineScheduleModel>(this, "VaccineScheduleEdited", VaccineScheduleModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();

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

        private async void OnDeleteAsync()
        {

            try
            {
                
                // Asks first. A No answer, a null model or no connection leaves the record
                // untouched and shows nothing further.
                bool answer = await _dialogService.ConfirmDialog(_languageService.GetString("str_DeleteConfirmation"), _languageService.GetString("str_Yes"), _languageService.GetString("str_No"));

                if (answer && VaccineScheduleModel != null && _connectionService.IsConnected)
                {
                    IsBusy = true;

                    // Deletes by the model's Guid, which comes from the model passed to the
                    // constructor.
                    await _vaccineScheduleService.DeleteVaccineScheduleAsync(VaccineScheduleModel.Guid);
                    MessagingCenter.Send<VaccineScheduleDetailViewModel, VaccineScheduleModel>(this, "VaccineScheduleDeleted", VaccineScheduleModel);
                    await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_DataSaved"), "Ok");

                    await _navigationService.GoBackAsync();

                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);


            }
            finally
            {
                // finally resets IsBusy on every path, including when the user declined or the
                // device was offline.
                IsBusy = false;
            }
        }

        #endregion



    }
}
