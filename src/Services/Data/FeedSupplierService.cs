/*
 * Lists, creates, updates and deletes feed suppliers through GenericRepository, converting between
 * FeedSupplierModel and FeedSupplierDto. Every call sends the user token stored in
 * ISettingService. Any exception, including a ServiceException for a failing status, reaches the
 * caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Dto;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;

namespace PoutryApps.Services.Data
{
    public class FeedSupplierService : IFeedSupplierService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public FeedSupplierService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<FeedSupplierModel>> GetFeedSuppliersAsync()
        {
            try
            {
                // Sends a GET to the supplier collection, then turns each DTO into a model,
                // copying only the Guid and the name.
                var feedSuppliers = await _genericRepository.GetAsync<List<FeedSupplierDto>>(APISettings.BaseUrl, APISettings.FeedSupplier, _settingService.UserTokkenSetting);
                return feedSuppliers.Select(f => new FeedSupplierModel
                {
                    Guid = f.Guid,
                    FeedSupplierName = f.FeedSupplierName
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<FeedSupplierDto> CreateFeedSupplierAsync(FeedSupplierModel feedSupplierModel)
        {
            try
            {
                // Guid is left unset on create, so the server must assign it. The reply, read back
                // as FeedSupplierDto, is returned to the caller.
                var feedSupplier = new FeedSupplierDto
                {
                    FeedSupplierName = feedSupplierModel.FeedSupplierName
                };
                return await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.FeedSupplier, feedSupplier, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<FeedSupplierDto> UpdateFeedSupplierAsync(FeedSupplierModel feedSupplierModel)
        {
            try
            {
                // Update sends the Guid in the body rather than in the URL, and uses PUT on the
                // same collection path.
                var feedSupplier = new FeedSupplierDto
                {
                    Guid = feedSupplierModel.Guid,
                    FeedSupplierName = feedSupplierModel.FeedSupplierName
                };
                // Type inference picks PutAsync<FeedSupplierDto>, so the reply is read as that
                // same DTO type.
                return await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.FeedSupplier, feedSupplier, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task DeleteFeedSupplierAsync(string feedSupplierGuid)
        {
            try
            {
                // An empty or null Guid throws before any request is made, carrying the message
                // key str_RecordNotFound.
                if (string.IsNullOrEmpty(feedSupplierGuid))
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));

                // For delete the Guid goes in the path, added after the collection path with a
                // slash.
                var url = $"{APISettings.FeedSupplier}/{feedSupplierGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
