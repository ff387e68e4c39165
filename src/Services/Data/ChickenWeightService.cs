/*
 * Keeps chicken weigh-in records in step with the web API, mapping ChickenWeightModel to and from
 * ChickenWeightDto. Every request goes to APISettings.BaseUrl with the ChickenWeight route and the
 * token that ISettingService holds at that moment. Reads fetch all weigh-ins of one house, create
 * posts a DTO with no Guid, edit puts one that carries the Guid, and delete puts the guid in the
 * path. The four average weights, AvgWeight and HarvestingSize pass through unchanged in both
 * directions; none of them is computed here.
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
    public class ChickenWeightService : IChickenWeightService
    {
        /// <summary>
        /// Sends every HTTP request of this class; set once by the constructor.
        /// </summary>
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public ChickenWeightService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// For houseGuid "H1" the GET goes to ChickenWeight plus "/H1". A null or empty houseGuid
        /// returns an empty list without calling the API.
        /// </summary>
        public async Task<List<ChickenWeightModel>> GetChickenWeightsAsync(string houseGuid)
        {
            try
            {
                if (!string.IsNullOrEmpty(houseGuid))
                {
                    var chickenWeightDtos = await _genericRepository.GetAsync<List<ChickenWeightDto>>(
                    APISettings.BaseUrl,
                    string.Concat(APISettings.ChickenWeight, "/", houseGuid),
                    _settingsService.UserTokkenSetting);

                    // Each DTO becomes a model that includes BreedingName, which create and edit
                    // never send.
                    var historyChickenWeight = chickenWeightDtos.Select(cw => new ChickenWeightModel
                    {
                        EventDate = cw.EventDate,
                        Guid = cw.Guid,
                        HouseGuid = cw.HouseGuid,
                        BreedingGuid = cw.BreedingGuid,
                        BreedingName = cw.BreedingName,
                        FirstAvgWeight = cw.FirstAvgWeight,
                        SecondAvgWeight = cw.SecondAvgWeight,
                        ThirdAvgWeight = cw.ThirdAvgWeight,
                        FourthAvgWeight = cw.FourthAvgWeight,
                        HarvestingSize = cw.HarvestingSize,
                        AvgWeight = cw.AvgWeight,
                        Note = cw.Note
                    }).ToList();

                    return historyChickenWeight;
                }
                else
                {
                    return new List<ChickenWeightModel>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Posts a new weigh-in whose DTO has no Guid and no BreedingName, and returns the DTO that
        /// PostAsync yields.
        /// </summary>
        public async Task<ChickenWeightDto> CreateChickenWeightAsync(ChickenWeightModel chickenWeightModel)
        {
            ChickenWeightDto chickenWeightDto;
            try
            {
                // AvgWeight is sent as the model holds it and is not derived here from
                // FirstAvgWeight through FourthAvgWeight. A caller that changes one of the four
                // must set AvgWeight itself.
                chickenWeightDto = new ChickenWeightDto
                {

                    EventDate = chickenWeightModel.EventDate,
                    HouseGuid = chickenWeightModel.HouseGuid,
                    BreedingGuid = chickenWeightModel.BreedingGuid,
                    FirstAvgWeight = chickenWeightModel.FirstAvgWeight,
                    SecondAvgWeight = chickenWeightModel.SecondAvgWeight,
                    ThirdAvgWeight = chickenWeightModel.ThirdAvgWeight,
                    FourthAvgWeight = chickenWeightModel.FourthAvgWeight,
                    HarvestingSize = chickenWeightModel.HarvestingSize,
                    AvgWeight = chickenWeightModel.AvgWeight,
                    Note = chickenWeightModel.Note

                };

                return await _genericRepository.PostAsync<ChickenWeightDto>(
                    APISettings.BaseUrl,
                    APISettings.ChickenWeight,
                    chickenWeightDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Sends the same fields as create plus Guid. The PUT goes to the bare ChickenWeight route,
        /// so the Guid names the record.
        /// </summary>
        public async Task EditChickenWeightAsync(ChickenWeightModel chickenWeightModel)
        {
            ChickenWeightDto chickenWeightDto;
            try
            {
                chickenWeightDto = new ChickenWeightDto
                {
                    EventDate = chickenWeightModel.EventDate,
                    HouseGuid = chickenWeightModel.HouseGuid,
                    BreedingGuid = chickenWeightModel.BreedingGuid,
                    FirstAvgWeight = chickenWeightModel.FirstAvgWeight,
                    SecondAvgWeight = chickenWeightModel.SecondAvgWeight,
                    ThirdAvgWeight = chickenWeightModel.ThirdAvgWeight,
                    FourthAvgWeight = chickenWeightModel.FourthAvgWeight,
                    HarvestingSize = chickenWeightModel.HarvestingSize,
                    AvgWeight = chickenWeightModel.AvgWeight,
                    Note = chickenWeightModel.Note,
                    Guid = chickenWeightModel.Guid
                    
                };

                await _genericRepository.PutAsync(
                    APISettings.BaseUrl,
                    APISettings.ChickenWeight,
                    chickenWeightDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                // Failures in the mapping or the PUT reach the caller as the same exception
                // object.
                throw e;
            }
        }
        public async Task DeleteChickenWeightAsync(string chickenWeightGuid)
        {
            try
            {
                // A null or empty guid throws a ServiceException with the str_RecordNotFound key
                // before any request, and the catch below passes it on.
                if (string.IsNullOrEmpty(chickenWeightGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                else
                {
                    // The record is named by the path ChickenWeight plus "/" plus the guid, with
                    // no body.
                    await _genericRepository.DeleteAsync(
                        APISettings.BaseUrl,
                        string.Concat(APISettings.ChickenWeight, "/", chickenWeightGuid),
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
