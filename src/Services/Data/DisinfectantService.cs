/*
 * Holds the farm's disinfectant catalogue. Reads are served from a list cached in settings under
 * "DisinfectantList", and go to the remote API when that list is missing or empty. Server reads
 * refill the cache, while create, edit and delete send their request first and then drop the
 * cache, so the next read fetches fresh data. A request that throws skips the drop and leaves the
 * cache as it was. Requests carry the farm guid and user token from settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;

namespace PoutryApps.Services.Data
{
    public class DisinfectantService : IDisinfectantService
    {
        readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public DisinfectantService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        /// <summary>
        /// Any non-empty cached list is returned without checking which farm it came from; a null
        /// or empty list counts as a miss and leads to a server fetch.
        /// </summary>
        public async Task<List<DisinfectantModel>> GetDisinfectantsAsync()
        {
            try
            {
                var items = _settingService.GetItem<List<DisinfectantModel>>("DisinfectantList");
                if (items != null && items.Count > 0)
                {
                    return items;
                }

                return await GetDisinfectantsFromServerAsync();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// This is public so callers can force a refresh past the cache; with no farm chosen it
        /// returns an empty list, calls no server and leaves the cache alone.
        /// </summary>
        public async Task<List<DisinfectantModel>> GetDisinfectantsFromServerAsync()
        {
            try
            {
                var farmGuid = _settingService.FarmGuidSetting;
                if (string.IsNullOrEmpty(farmGuid))
                    return new List<DisinfectantModel>();

                var url = $"{APISettings.Disinfectant}/{farmGuid}";
                var disinfectantList = await _genericRepository.GetAsync<List<DisinfectantDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);

                // Copies name, company, concentration, main ingredient and guid; the result is
                // written to the cache below even when empty, though an empty cache still reads as
                // a miss.
                var items = disinfectantList.Select(m => new DisinfectantModel()
                {
                    Company = m.Company,
                    Concentration = m.Concentration,
                    Guid = m.Guid,
                    MainIngredient = m.MainIngredient,
                    DisinfectantName = m.DisinfectantName
                }).ToList();

                // The cache key is not tied to the farm guid, so the stored list belongs to
                // whichever farm was last fetched; choosing a farm drops it.
                _settingService.AddItem("DisinfectantList", items);

                return items;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<DisinfectantDto> CreateDisinfectantAsync(DisinfectantModel disinfectantModel)
        {
            try
            {
                // The farm guid goes into PoutryFarmGuid here, while the lot DTO uses FarmGuid;
                // Guid stays unset for a new record.
                var disinfectant = new DisinfectantDto
                {
                    Company = disinfectantModel.Company,
                    Concentration = disinfectantModel.Concentration,
                    MainIngredient = disinfectantModel.MainIngredient,
                    DisinfectantName = disinfectantModel.DisinfectantName,
                    PoutryFarmGuid = _settingService.FarmGuidSetting
                };

                disinfectant = await _genericRepository.PostAsync<DisinfectantDto>(APISettings.BaseUrl, APISettings.Disinfectant, disinfectant, _settingService.UserTokkenSetting);

                // This runs only after the POST has returned, so the next GetDisinfectantsAsync
                // call rebuilds the list including the new item.
                _settingService.DeleteItem("DisinfectantList");

                return disinfectant;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task EditDisinfectantAsync(DisinfectantModel disinfectantModel)
        {
            try
            {
                var disinfectant = new DisinfectantDto
                {
                    Company = disinfectantModel.Company,
                    Concentration = disinfectantModel.Concentration,
                    MainIngredient = disinfectantModel.MainIngredient,
                    DisinfectantName = disinfectantModel.DisinfectantName,
                    PoutryFarmGuid = _settingService.FarmGuidSetting,
                    Guid = disinfectantModel.Guid
                };

                // The PUT targets the collection path, so the Guid set in the body is what names
                // the record.
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.Disinfectant, disinfectant, _settingService.UserTokkenSetting);

                _settingService.DeleteItem("DisinfectantList");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task DeleteDisinfectantAsync(string disinfectantGuid)
        {
            try
            {
                // A null or empty guid raises ServiceException "str_RecordNotFound" without
                // sending a request and without clearing the cache.
                if (string.IsNullOrEmpty(disinfectantGuid))
                    throw new PoutrySharedViewModels.Exceptions.ServiceException(new PoutrySharedViewModels.Response.ErrorResponse("str_RecordNotFound"));

                var url = $"{APISettings.Disinfectant}/{disinfectantGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);

                _settingService.DeleteItem("DisinfectantList");
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
