/*
 * Keeps the farm's medication lists, both the full list and one list per medication type id, in
 * the Akavache cache exposed by BaseService. The cached getters try the cache first and fall back
 * to the matching FromServer method, which fetches the data, maps each MedicationDto to a
 * MedicationModel and stores the result with an expiry. Create and edit go through the shared
 * ToDto mapping and then blank both the full list and the list for the model's type; delete blanks
 * only the full list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Akavache;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Dto;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// The farm's medications; server reads are cached for 20 seconds and a change clears the
    /// cached lists it touches.
    /// </summary>
    public class MedicationService : BaseService, IMedicationService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public MedicationService(IGenericRepository genericRepository, ISettingService settingService, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<MedicationModel>> GetMedicationsAsync()
        {
            var medications = await GetFromCache<List<MedicationModel>>(CacheConstants.Medication);
            // Any null from GetFromCache, such as an entry blanked by ClearCacheAsync, goes to the
            // server, which also refills the cache.
            return medications ?? await GetMedicationsFromServerAsync();
        }

        public async Task<List<MedicationModel>> GetMedicationsFromServerAsync()
        {
            var farmGuid = _settingService.FarmGuidSetting;
            // With no farm selected, an empty list is returned and nothing is written to the
            // cache.
            if (string.IsNullOrEmpty(farmGuid))
                return new List<MedicationModel>();

            var medications = await GetFromServerAsync($"{APISettings.Medication}/{farmGuid}");
            // Because the cache is refreshed here, a direct server read also resets what later
            // cached reads return.
            await Cache.InsertObject(CacheConstants.Medication, medications, DateTimeOffset.Now.AddSeconds(20));
            return medications;
        }

        public async Task<List<MedicationModel>> GetMedicationsByTypeIdAsync(int medicationByTypeId)
        {
            // Each type id has its own key, so id 3 reads {MedicationByType}/3, and lists for
            // different types never overwrite each other.
            var medications = await GetFromCache<List<MedicationModel>>($"{CacheConstants.MedicationByType}/{medicationByTypeId}");
            return medications ?? await GetMedicationsByTypeIdFromServerAsync(medicationByTypeId);
        }

        public async Task<List<MedicationModel>> GetMedicationsByTypeIdFromServerAsync(int medicationByTypeId)
        {
            var farmGuid = _settingService.FarmGuidSetting;
            if (string.IsNullOrEmpty(farmGuid))
                return new List<MedicationModel>();

            // The server URL puts the farm Guid before the type id, as in
            // {MedicationByType}/{farmGuid}/3, while the cache key holds only the type id.
            var medications = await GetFromServerAsync($"{APISettings.MedicationByType}/{farmGuid}/{medicationByTypeId}");
            await Cache.InsertObject($"{CacheConstants.MedicationByType}/{medicationByTypeId}", medications, DateTimeOffset.Now.AddSeconds(20));
            return medications;
        }

        public async Task<MedicationDto> CreateMedicationAsync(MedicationModel medicationModel)
        {
            try
            {
                var medication = ToDto(medicationModel);
                medication = await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.Medication, medication, _settingService.UserTokkenSetting);
                // Clearing runs only after the POST returns, so a failed create leaves the cached
                // lists untouched.
                await ClearCacheAsync(medicationModel.MedicationTypeId);
                return medication;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task EditMedicationAsync(MedicationModel medicationModel)
        {
            try
            {
                var medication = ToDto(medicationModel);
                // ToDto never sets Guid, so edit adds it here for the PUT to name the existing
                // medication.
                medication.Guid = medicationModel.Guid;
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.Medication, medication, _settingService.UserTokkenSetting);
                // Only the list for the model's current type id is blanked; a list under a type id
                // the medication had before is not touched here.
                await ClearCacheAsync(medicationModel.MedicationTypeId);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task DeleteMedicationAsync(string medicationGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(medicationGuid))
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));

                var url = $"{APISettings.Medication}/{medicationGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // Only a Guid is known here, not the medication's type id, so just the full list
                // is blanked and the per-type lists are left as they are.
                await Cache.InsertObject<List<MedicationModel>>(CacheConstants.Medication, null);
            }
            catch (Exception)
            {
                throw;
            }
        }

        private async Task<List<MedicationModel>> GetFromServerAsync(string url)
        {
            try
            {
                var medications = await _genericRepository.GetAsync<List<MedicationDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // Every field of the model is copied one to one; nothing is filtered, so the list
                // keeps the server's order.
                return medications.Select(m => new MedicationModel
                {
                    Guid = m.Guid,
                    MedicationName = m.MedicationName,
                    MainIngredient = m.MainIngredient,
                    Company = m.Company,
                    MedicationTypeId = m.MedicationTypeId,
                    TypeOfMedication = m.TypeOfMedication,
                    VaccineTypeId = m.VaccineTypeId,
                    TypeOfVaccine = m.TypeOfVaccine,
                    Dosing = m.Dosing
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        private MedicationDto ToDto(MedicationModel medicationModel)
        {
            // Guid is left out so create can use the result as is, and the farm Guid always comes
            // from settings rather than the model.
            return new MedicationDto
            {
                MedicationName = medicationModel.MedicationName,
                MainIngredient = medicationModel.MainIngredient,
                Company = medicationModel.Company,
                MedicationTypeId = medicationModel.MedicationTypeId,
                TypeOfMedication = medicationModel.TypeOfMedication,
                VaccineTypeId = medicationModel.VaccineTypeId,
                TypeOfVaccine = medicationModel.TypeOfVaccine,
                Dosing = medicationModel.Dosing,
                PoutryFarmGuid = _settingService.FarmGuidSetting
            };
        }

        /// <summary>
        /// A null entry reads back as a miss, so the next cached read goes to the server.
        /// </summary>
        private async Task ClearCacheAsync(int medicationTypeId)
        {
            // Both keys are blanked because a medication appears in the full list and in its
            // type's list; for example, type id 2 blanks Medication and {MedicationByType}/2.
            await Cache.InsertObject<List<MedicationModel>>(CacheConstants.Medication, null);
            await Cache.InsertObject<List<MedicationModel>>($"{CacheConstants.MedicationByType}/{medicationTypeId}", null);
        }
    }
}
