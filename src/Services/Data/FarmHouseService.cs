/*
 * Wraps the farm house REST endpoints for the farm whose guid is held in settings, and keeps two
 * values in the settings store: the selected house guid and a light list of houses under the key
 * FarmHouses. The full list read always calls the server and, when it returns houses, rewrites
 * FarmHouses with their base fields. The light list read returns FarmHouses when it holds entries
 * and otherwise fetches the base list from the server. Create and edit remove FarmHouses after the
 * call succeeds, so the next light read goes to the server. Closing a chicken lot is a DELETE on
 * the house's lot.
 */
using PoutrySharedViewModels.Dto;
using PoutrySharedViewModels.Respone;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data
{
    public class FarmHouseService : IFarmHouseService
    {
        #region constructor

        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public FarmHouseService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        #endregion
        #region use app settings
        /// <summary>
        /// Persists the chosen house guid in settings under SelectedFarmHouseGuid; assigning null
        /// is ignored, so the stored guid can be replaced but not cleared through this property.
        /// </summary>
        public string CachedFarmHouseGuid
        {
            get { return _settingsService.GetItem<string>("SelectedFarmHouseGuid"); }
            set
            {
                if (value != null)
                {
                    _settingsService.AddItem("SelectedFarmHouseGuid", value);
                }
            }
        }
        #endregion
        public async Task<List<FarmHouseBaseModel>> GetFarmHouseBaseListAsync()
        {
            try
            {
                // An empty stored list counts as a miss, just like a missing one.
                var cachedFarmsList = _settingsService.GetItem<List<FarmHouseBaseModel>>("FarmHouses");
                if (cachedFarmsList != null && cachedFarmsList.Count > 0)
                {
                    return cachedFarmsList;
                }
                // This path does not write FarmHouses back; in this class only
                // GetFarmHouseListAsync does.
                var endpoint = $"{APISettings.GetFarmHouseBase}/{_settingsService.FarmGuidSetting}";
                var response = await _genericRepository.GetAsync<List<FarmHouseBaseResponse>>(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);
                cachedFarmsList = response.Select(fr => new FarmHouseBaseModel
                {
                    HouseGuid = fr.HouseGuid, HouseName = fr.HouseName,
                    Area = fr.Area, Deep = fr.Deep
                }).ToList();

                return cachedFarmsList;
               
            }
            catch (Exception)
            {

                throw;
            }

        }
        public async Task<List<FarmHouseModel>> GetFarmHouseListAsync()
        {
            try
            {
                // No cache is consulted; the endpoint is GetFarmHousesList plus the farm guid, so
                // farm f1 gives {GetFarmHousesList}/f1.
                var endpoint = APISettings.GetFarmHousesList+"/"+ _settingsService.FarmGuidSetting;
                var response = await _genericRepository.GetAsync<List<FarmHouseResponse>>(APISettings.BaseUrl, endpoint, _settingsService.UserTokkenSetting);

                var farmList = response.Select(farmHouse => new FarmHouseModel
                {
                    HouseGuid = farmHouse.HouseGuid, HouseName = farmHouse.HouseName,
                    Area = farmHouse.Area, Deep = farmHouse.Deep, MaxDaysOldSetting = farmHouse.MaxDaysOldSetting,
                    StartDate = farmHouse.StartDate, TotalChickenDead = farmHouse.TotalChickenDead, TotalChickenSold = farmHouse.TotalChickenSold,
                    TotalChickenStart = farmHouse.TotalChickenStart, LastOutDate = farmHouse.LastOutDate,
                    Schedule=farmHouse.Schedule

                }).ToList();
                // An empty response leaves any earlier FarmHouses entry in place; otherwise the
                // base fields of each house overwrite it.
                if (farmList.Count>0)
                {
                    var farmHousesBase = farmList.Select(f => new FarmHouseBaseModel() { HouseGuid = f.HouseGuid, HouseName = f.HouseName,
                        Area = f.Area, Deep = f.Deep
                    }).ToList();
                    _settingsService.AddItem<List<FarmHouseBaseModel>>("FarmHouses", farmHousesBase);
                }
                


                return farmList;
            }
            catch (Exception)
            {

                throw;
            }

        }
        public async Task<FarmHouseDto> CreateFarmHouseAsync(FarmHouseModel farmHouseViewModel)
        {
            try
            {
                // The farm guid comes from settings rather than the model, and no house Guid is
                // sent on a create.
                var model = new FarmHouseDto
                {
                    FarmGuid = _settingsService.FarmGuidSetting,
                    FarmHouseName = farmHouseViewModel.HouseName,
                    Area=farmHouseViewModel.Area,
                    Deep=farmHouseViewModel.Deep,
                    Schedule=farmHouseViewModel.Schedule
                };
                var response = await _genericRepository.PostAsync<FarmHouseDto>(APISettings.BaseUrl, APISettings.CreateFarmHouse, model, _settingsService.UserTokkenSetting);
                // Reached only when the POST succeeds; if the POST throws, the old list stays
                // stored.
                _settingsService.DeleteItem("FarmHouses");
                return response;

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task EditFarmHouseAsync(FarmHouseModel farmHouseViewModel)
        {
            try
            {
                // The edit reuses the CreateFarmHouse endpoint with PUT and adds the house Guid to
                // the body.
                var model = new FarmHouseDto
                {
                    FarmGuid = _settingsService.FarmGuidSetting,
                    FarmHouseName = farmHouseViewModel.HouseName,
                    Guid=farmHouseViewModel.HouseGuid,
                    Area = farmHouseViewModel.Area,
                    Deep = farmHouseViewModel.Deep,
                    Schedule = farmHouseViewModel.Schedule
                };
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.CreateFarmHouse, model, _settingsService.UserTokkenSetting);
                _settingsService.DeleteItem("FarmHouses");

            }
            catch (Exception)
            {
                throw;
            }
        }
        public async Task CloseChickenLotAsync(string farmHouseGuid)
        {
            try
            {
                // The house guid is appended as a path segment, so h1 gives {ChickenLot}/h1;
                // FarmHouses is not cleared here.
                string endpointurl = APISettings.ChickenLot + "/" + farmHouseGuid;
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, endpointurl, _settingsService.UserTokkenSetting);

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
