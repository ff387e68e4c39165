/*
 * Reads, creates, updates and deletes breed records through the generic repository, turning each
 * BreedingDto into a BreedingModel that holds only the guid and the name. The full list is kept in
 * the blob cache under the key "BreedingList" for 20 seconds, so reads within that span skip the
 * server. A create writes a null entry under the same key so the next read goes back to the
 * server. Every request carries the user token from the settings service, and the per-farm-house
 * list is fetched on each call without using the cache.
 */
using Akavache;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Dto;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data
{
    public class BreedingService : BaseService, IBreedingService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        /// <summary>
        /// The optional cache is passed to BaseService, which supplies the Cache property used by
        /// the list read and by the create.
        /// </summary>
        public BreedingService(IGenericRepository genericRepository, ISettingService settingService, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<BreedingModel>> GetBreedingsAsync()
        {
            var urlEndPoint = $"{APISettings.Breeding}";

            List<BreedingModel> breedingModels;
            /// Get the Breedings list from cache
            breedingModels = await GetFromCache<List<BreedingModel>>("BreedingList");

            // A null result means no usable cached list; an empty list that was cached is not null
            // and is returned as is, with no server call.
            if (breedingModels is null)
            {
                /// Get the breedings list from server
                breedingModels = (await _genericRepository.GetAsync<List<BreedingDto>>(APISettings.BaseUrl, urlEndPoint, _settingsService.UserTokkenSetting)).Select(b => new BreedingModel
                {
                    Guid = b.Guid,
                    BreedingName = b.BreedingName,
                }).ToList() ;
                /// insert the breeding list into cache for 20 seconds
                await Cache.InsertObject("BreedingList", breedingModels, DateTimeOffset.Now.AddSeconds(20));
            }

            return breedingModels;
        }

        public async Task<List<BreedingModel>> GetBreedingsByFarmHouseGuid(string farmHouseGuid)
        {
            // A null or empty guid returns an empty list and sends no request. Otherwise the guid
            // becomes the last path segment, so "h1" gives "{Breeding}/h1", and the result is not
            // cached.
            if (string.IsNullOrEmpty(farmHouseGuid)) return new List<BreedingModel>();
            var urlEndPoint = $"{APISettings.Breeding}/{farmHouseGuid}";
            var breedings = (await _genericRepository.GetAsync<List<BreedingDto>>(APISettings.BaseUrl, urlEndPoint, _settingsService.UserTokkenSetting)).Select(b => new BreedingModel
            {
                Guid = b.Guid,
                BreedingName = b.BreedingName,
            }).ToList();
            return breedings;
        }

        public async Task<BreedingDto> CreateBreedingAsync(BreedingModel breedingModel)
        {
            try
            {
                // Only the name is sent; the guid stays unset on a new breed.
                var dto = new BreedingDto
                {
                    BreedingName = breedingModel.BreedingName,
                };

                // The cache entry is cleared only after the post returns, so a failed post skips
                // the clearing and the exception reaches the caller with the cached list still in
                // place.
                var result = await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.Breeding, dto, _settingsService.UserTokkenSetting);
                // A null entry reads back as a miss, so the next list read has the new breed.
                await Cache.InsertObject<List<BreedingModel>>("BreedingList", null);
                return result;
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }

        public async Task<BreedingDto> UpdateBreedingAsync(BreedingModel breedingModel)
        {
            try
            {
                // The guid travels in the body, not the URL, and picks the breed to replace; the
                // name is the only other field sent.
                var dto = new BreedingDto
                {
                    Guid = breedingModel.Guid,
                    BreedingName = breedingModel.BreedingName,
                };
                return await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.Breeding, dto, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }

        public async Task DeleteBreedingAsync(string breedingGuid)
        {
            try
            {
                // A null or empty guid throws ServiceException with the "str_RecordNotFound" key
                // before any request, and the catch below rethrows that same exception object.
                if (string.IsNullOrEmpty(breedingGuid))
                {
                    ErrorResponse errorResponse = new ErrorResponse(new string[] { "str_RecordNotFound" });
                    throw new ServiceException(errorResponse);
                }

                var urlEndPoint = $"{APISettings.Breeding}/{breedingGuid}";
                // For a guid "b7" the request goes to "{Breeding}/b7".
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, urlEndPoint, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
