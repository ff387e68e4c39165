/*
 * Reads, creates, updates and deletes breeding-supplier records through the generic repository,
 * mapping each BreedingSupplierDto to a BreedingSupplierModel with just the guid and name. The
 * list read goes through the blob cache under "BreedingSupplierList" for 20 seconds. A create
 * overwrites that entry with null so the following read reaches the server. Each request carries
 * the user token from the settings service, while update and delete only send their request.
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
    public class BreedingSupplierService : BaseService, IBreedingSupplierService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        /// <summary>
        /// The optional cache is handed to BaseService; the Cache property used by the list read
        /// and by the create comes from there.
        /// </summary>
        public BreedingSupplierService(IGenericRepository genericRepository, ISettingService settingService, IBlobCache cache = null) : base(cache)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<BreedingSupplierModel>> GetBreedingSuppliersAsync()
        {
            var urlEndPoint = $"{APISettings.BreedingSupplier}";

            /// Get the BreedingSuppliers list from cache
            List<BreedingSupplierModel> breedingSupplierModels = await GetFromCache<List<BreedingSupplierModel>>("BreedingSupplierList");

            // A null here covers both a missing entry and the null that a create writes. An empty
            // cached list is not null and is returned without a server call.
            if (breedingSupplierModels is null)
            {
                /// Get the breeding suppliers list from server
                breedingSupplierModels = (await _genericRepository.GetAsync<List<BreedingSupplierDto>>(APISettings.BaseUrl, urlEndPoint, _settingsService.UserTokkenSetting)).Select(b => new BreedingSupplierModel
                {
                    Guid = b.Guid,
                    BreedingSupplierName = b.BreedingSupplierName,
                }).ToList();

                /// insert the breeding supplier list into cache for 20 seconds
                await Cache.InsertObject("BreedingSupplierList", breedingSupplierModels, DateTimeOffset.Now.AddSeconds(20));
            }

            return breedingSupplierModels;
        }

        /// <summary>
        /// The guid is left unset because the server creates it; the cached list is dropped so the
        /// next read has the new supplier.
        /// </summary>
        public async Task<BreedingSupplierDto> CreateBreedingSupplierAsync(BreedingSupplierModel breedingSupplierModel)
        {
            try
            {
                var dto = new BreedingSupplierDto
                {
                    BreedingSupplierName = breedingSupplierModel.BreedingSupplierName,
                };

                var result = await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.BreedingSupplier, dto, _settingsService.UserTokkenSetting);
                // Writing null replaces the list rather than removing the key. It runs only after
                // the post succeeds, so a failed post keeps the old list cached.
                await Cache.InsertObject<List<BreedingSupplierModel>>("BreedingSupplierList", null);
                return result;
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }

        public async Task<BreedingSupplierDto> UpdateBreedingSupplierAsync(BreedingSupplierModel breedingSupplierModel)
        {
            try
            {
                // The guid in the body names the supplier to update; only the name is sent with
                // it.
                var dto = new BreedingSupplierDto
                {
                    Guid = breedingSupplierModel.Guid,
                    BreedingSupplierName = breedingSupplierModel.BreedingSupplierName,
                };
                return await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.BreedingSupplier, dto, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }

        public async Task DeleteBreedingSupplierAsync(string breedingSupplierGuid)
        {
            try
            {
                // A null or empty guid raises ServiceException with the "str_RecordNotFound" key
                // without contacting the server, and the catch rethrows that same exception.
                if (string.IsNullOrEmpty(breedingSupplierGuid))
                {
                    ErrorResponse errorResponse = new ErrorResponse(new string[] { "str_RecordNotFound" });
                    throw new ServiceException(errorResponse);
                }

                // The guid is appended as a path segment, so "s1" gives "{BreedingSupplier}/s1".
                var urlEndPoint = $"{APISettings.BreedingSupplier}/{breedingSupplierGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, urlEndPoint, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }
    }

}
