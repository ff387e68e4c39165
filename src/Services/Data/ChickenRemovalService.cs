/*
 * Maps chicken removal records between the app's ChickenRemovalModel and the shared
 * ChickenRemovalDto, and sends them to the web API through IGenericRepository. Each call uses
 * APISettings.BaseUrl, the ChickenRemoval route and the user token read from ISettingService at
 * the moment of the call. Create posts a DTO without a Guid and edit puts one that carries the
 * Guid. List and delete add a house or record guid to the route as a path segment. An empty guid
 * gives an empty list when reading but an exception when deleting.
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
    public class ChickenRemovalService : IChickenRemovalService
    {
        /// <summary>
        /// Sends every HTTP request of this class; set once by the constructor.
        /// </summary>
        private readonly IGenericRepository _genericRepository;
        /// <summary>
        /// Read on each call for UserTokkenSetting, the token passed with every request.
        /// </summary>
        private readonly ISettingService _settingsService;

        public ChickenRemovalService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// Builds a DTO from the model, posts it to the ChickenRemoval route and returns the
        /// ChickenRemovalDto that PostAsync yields.
        /// </summary>
        public async Task<ChickenRemovalDto> CreateChickenRemovalAsync(ChickenRemovalModel chickenRemovalModel)
        {
            ChickenRemovalDto chickenRemovalDto;
            try
            {
                // Guid is left unset on a new record. The model's HandlingDate and HandlingTime go
                // into the DTO's HandleDate and HandleTime.
                chickenRemovalDto = new ChickenRemovalDto
                {
                    HandleDate = chickenRemovalModel.HandlingDate,
                    HandleTime = chickenRemovalModel.HandlingTime,
                    HandlingBy = chickenRemovalModel.HandlingBy,
                    HouseGuid = chickenRemovalModel.HouseGuid,
                    NoOfDead = chickenRemovalModel.NoOfDead,
                    NoOfRemoval = chickenRemovalModel.NoOfRemoval,
                    Note = chickenRemovalModel.Note,
                    RemovalMethodId = chickenRemovalModel.RemovalMethodId,
                    TransactionDate = chickenRemovalModel.TransactionDate
                };

                return await _genericRepository.PostAsync<ChickenRemovalDto>(
                    APISettings.BaseUrl, 
                    APISettings.ChickenRemoval,
                    chickenRemovalDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                // Any failure in building the DTO or in the request reaches the caller as the same
                // exception object.
                throw e;
            }
        }

        /// <summary>
        /// Uses the same mapping as create, plus Guid. The PUT goes to the bare ChickenRemoval
        /// route, so the Guid in the body is the only field that names the record.
        /// </summary>
        public async Task EditChickenRemovalAsync(ChickenRemovalModel chickenRemovalModel)
        {
            ChickenRemovalDto chickenRemovalDto;
            try
            {
                chickenRemovalDto = new ChickenRemovalDto
                    {
                       HandleDate = chickenRemovalModel.HandlingDate, 
                       HandleTime = chickenRemovalModel.HandlingTime,
                       HandlingBy = chickenRemovalModel.HandlingBy, 
                       HouseGuid = chickenRemovalModel.HouseGuid, 
                       NoOfDead = chickenRemovalModel.NoOfDead, 
                       NoOfRemoval = chickenRemovalModel.NoOfRemoval, 
                       Note = chickenRemovalModel.Note, 
                       RemovalMethodId = chickenRemovalModel.RemovalMethodId, 
                       TransactionDate = chickenRemovalModel.TransactionDate, 
                       Guid = chickenRemovalModel.Guid
                };

                await _genericRepository.PutAsync(
                    APISettings.BaseUrl,
                    APISettings.ChickenRemoval,
                    chickenRemovalDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// For houseGuid "H1" the GET goes to the ChickenRemoval route followed by "/H1". Each
        /// returned DTO becomes a model, with HandleDate and HandleTime copied back into
        /// HandlingDate and HandlingTime.
        /// </summary>
        public async Task<List<ChickenRemovalModel>> GetChickenRemovalsAsync(string houseGuid)
        {
            try
            {
                // A null or empty houseGuid skips the request and returns a new empty list.
                if (!string.IsNullOrEmpty(houseGuid))
                {
                   var chickenRemovalDtos = await _genericRepository.GetAsync<List<ChickenRemovalDto>>(
                        APISettings.BaseUrl,
                        string.Concat(APISettings.ChickenRemoval, "/", houseGuid),
                        _settingsService.UserTokkenSetting);

                    // ToList runs the projection at once, so the caller gets a filled list in the
                    // order the API returned the records.
                    var historyChickenRemoval = chickenRemovalDtos.Select(crd => new ChickenRemovalModel
                    {
                        Guid = crd.Guid, 
                        HandlingBy = crd.HandlingBy, 
                        HandlingDate = crd.HandleDate,
                        HandlingTime = crd.HandleTime,
                        HouseGuid = crd.HouseGuid,
                        NoOfDead = crd.NoOfDead,
                        NoOfRemoval = crd.NoOfRemoval,
                        Note = crd.Note,
                        RemovalMethodId = crd.RemovalMethodId,
                        TransactionDate = crd.TransactionDate 
                    }).ToList();

                    return historyChickenRemoval;
                }
                else
                {
                    return new List<ChickenRemovalModel>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public async Task DeleteChickenRemovalAsync(string chickenRemovalGuid)
        {
            try
            {
                // A null or empty guid is refused before any request with a ServiceException that
                // carries the str_RecordNotFound key. That exception passes through the catch
                // below to the caller.
                if (string.IsNullOrEmpty(chickenRemovalGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                else
                {
                    // The record is named only in the path, as the ChickenRemoval route plus "/"
                    // plus the guid, and no body is sent.
                    await _genericRepository.DeleteAsync(
                        APISettings.BaseUrl,
                        string.Concat(APISettings.ChickenRemoval, "/", chickenRemovalGuid),
                        _settingsService.UserTokkenSetting);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
