/*
 * Fetches the fixed picker lists from the master data endpoint. Each public getter passes only a
 * list name to one generic helper, which adds the language key, builds the URL and deserialises
 * the reply straight into the requested model type using the user's token. No model mapping or
 * caching happens here, so every call is a server request.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Picker lists ({Id, Description}) in the language held in settings, Vietnamese when none is set.
    /// </summary>
    public class MasterDataService : IMasterDataService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public MasterDataService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public Task<List<ChickenRemovalMethodModel>> GetChickenRemovalMethodsAsync()
        {
            return GetMasterDataAsync<ChickenRemovalMethodModel>("ChickenRemovalMethods");
        }

        public Task<List<MedicationUseMethodModel>> GetMedicationUseMethodsAsync()
        {
            return GetMasterDataAsync<MedicationUseMethodModel>("MedicationUseMethods");
        }

        public Task<List<DisinfectantTargetModel>> GetDisinfectantTargetsAsync()
        {
            return GetMasterDataAsync<DisinfectantTargetModel>("DisinfectantTargets");
        }

        public Task<List<EnterHouseDisinfectionChecklistModel>> GetEnterHouseDisinfectionChecklists()
        {
            return GetMasterDataAsync<EnterHouseDisinfectionChecklistModel>("EnterHouseDisinfectionChecklists");
        }

        public Task<List<EmployeeGenderModel>> GetEmployeeGendersAsync()
        {
            return GetMasterDataAsync<EmployeeGenderModel>("EmployeeGenders");
        }

        public Task<List<VehicleTypeModel>> GetVehicleTypesAsync()
        {
            return GetMasterDataAsync<VehicleTypeModel>("VehicleTypes");
        }

        public Task<List<HouseCleanChecklistModel>> GetHouseCleanChecklists()
        {
            return GetMasterDataAsync<HouseCleanChecklistModel>("HouseCleanChecklists");
        }

        private async Task<List<T>> GetMasterDataAsync<T>(string listName)
        {
            try
            {
                // An unset or empty LanguageSetting falls back to vi-VN; for example, with a null
                // setting, GetVehicleTypesAsync requests {MasterData}/VehicleTypes/vi-VN.
                var langKey = string.IsNullOrEmpty(_settingService.LanguageSetting) ? "vi-VN" : _settingService.LanguageSetting;
                var url = $"{APISettings.MasterData}/{listName}/{langKey}";
                // T must match the JSON element shape, because the reply is deserialised directly
                // into List<T> rather than through a DTO.
                return await _genericRepository.GetAsync<List<T>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                // Rethrows unchanged, so the caller sees the repository's own exception.
                throw;
            }
        }
    }
}
