/*
 * Moves chicken sale records between ChickenSoldModel, ChickenSoldDto and the web API, using the
 * ChickenSold route under APISettings.BaseUrl and the user token fetched from ISettingService on
 * each call. Reads fetch one house's sales and copy each DTO field by field, including stored
 * OrderImages and ConfirmationStatusId. Create posts a new sale with its non-null NewImages, edit
 * puts the sale with its Guid, and delete names the guid in the path. Create and edit send neither
 * OrderImages nor ConfirmationStatusId, and reads return no NewImages, so uploaded and stored
 * images travel in separate fields.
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
    public class ChickenSoldService : IChickenSoldService
    {
        /// <summary>
        /// Sends every HTTP request of this class; set once by the constructor.
        /// </summary>
        private readonly IGenericRepository _genericRepository;
        /// <summary>
        /// Read on each call for UserTokkenSetting, the token sent with every request.
        /// </summary>
        private readonly ISettingService _settingsService;

        public ChickenSoldService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// For houseGuid "H1" the GET goes to ChickenSold plus "/H1". A null or empty houseGuid
        /// returns a new empty list and makes no request.
        /// </summary>
        public async Task<List<ChickenSoldModel>> GetChickenSoldsAsync(string houseGuid)
        {
            try
            {
                if (!string.IsNullOrEmpty(houseGuid))
                {
                    var chickenSolds = await _genericRepository.GetAsync<List<ChickenSoldDto>>(
                    APISettings.BaseUrl,
                    string.Concat(APISettings.ChickenSold, "/", houseGuid),
                    _settingsService.UserTokkenSetting);

                    // Each field is copied under the same name, including BreedingName,
                    // OrderImages and ConfirmationStatusId, which the create and edit paths never
                    // send. TotalRevenue and the weight totals arrive as stored; they are not
                    // recomputed from the PriceOfType and TotalWeightOfType values here.
                    var chickenSoldModels = chickenSolds.Select(csd => new ChickenSoldModel
                    {
                        Guid = csd.Guid,
                        HouseGuid = csd.HouseGuid,
                        NoOfFemale = csd.NoOfFemale,
                        NoOfMale = csd.NoOfMale,
                        Note = csd.Note,
                        SlaughterHouseGuid = csd.SlaughterHouseGuid,
                        TotalQuantity = csd.TotalQuantity,
                        HarvestingSize = csd.HarvestingSize,
                        TotalWeightOfType1 = csd.TotalWeightOfType1,
                        TotalWeightOfType2 = csd.TotalWeightOfType2,
                        TotalWeightOfType3 = csd.TotalWeightOfType3,
                        PriceOfType1 = csd.PriceOfType1,
                        PriceOfType2 = csd.PriceOfType2,
                        PriceOfType3 = csd.PriceOfType3,
                        TotalRevenue = csd.TotalRevenue,
                        TotalWeightPerArea = csd.TotalWeightPerArea,
                        TransactionDate = csd.TransactionDate,
                        VehicleNumber = csd.VehicleNumber,
                        OrderImages = csd.OrderImages,
                        ConfirmationStatusId = csd.ConfirmationStatusId,
                        BreedingGuid = csd.BreedingGuid,
                        BreedingName = csd.BreedingName,
                        Latitude = csd.Latitude,
                        Longitude = csd.Longitude,
                    }).ToList();

                    return chickenSoldModels;
                }
                else
                {
                    return new List<ChickenSoldModel>();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Posts a new sale without Guid, OrderImages or ConfirmationStatusId and returns the DTO
        /// that PostAsync yields. NewImages must not be null, because LINQ Where throws
        /// ArgumentNullException on a null source. Null entries are dropped, so a list of [img,
        /// null] sends only img.
        /// </summary>
        public async Task<ChickenSoldDto> CreateChickenSoldAsync(ChickenSoldModel chickenSoldModel)
        {
            ChickenSoldDto chickenSoldDto;
            try
            {
                // TotalQuantity, TotalRevenue and TotalWeightPerArea are passed on as the model
                // holds them. Nothing here checks that TotalQuantity equals NoOfMale plus
                // NoOfFemale, or that revenue matches weights times prices.
                chickenSoldDto = new ChickenSoldDto
                {

                    HouseGuid = chickenSoldModel.HouseGuid,
                    NoOfFemale = chickenSoldModel.NoOfFemale,
                    NoOfMale = chickenSoldModel.NoOfMale,
                    Note = chickenSoldModel.Note,
                    SlaughterHouseGuid = chickenSoldModel.SlaughterHouseGuid,
                    TotalQuantity = chickenSoldModel.TotalQuantity,
                    HarvestingSize = chickenSoldModel.HarvestingSize,
                    TotalWeightOfType1 = chickenSoldModel.TotalWeightOfType1,
                    TotalWeightOfType2 = chickenSoldModel.TotalWeightOfType2,
                    TotalWeightOfType3 = chickenSoldModel.TotalWeightOfType3,
                    PriceOfType1 = chickenSoldModel.PriceOfType1,
                    PriceOfType2 = chickenSoldModel.PriceOfType2,
                    PriceOfType3 = chickenSoldModel.PriceOfType3,
                    TotalRevenue = chickenSoldModel.TotalRevenue,
                    TotalWeightPerArea = chickenSoldModel.TotalWeightPerArea,
                    TransactionDate = chickenSoldModel.TransactionDate,
                    VehicleNumber = chickenSoldModel.VehicleNumber,
                    NewImages = chickenSoldModel.NewImages.Where(m => m != null).ToList(),
                    BreedingGuid = chickenSoldModel.BreedingGuid,
                    Latitude = chickenSoldModel.Latitude,
                    Longitude = chickenSoldModel.Longitude
                
                };

                return await _genericRepository.PostAsync<ChickenSoldDto>(
                    APISettings.BaseUrl,
                    APISettings.ChickenSold,
                    chickenSoldDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                // Any failure, including a null NewImages, reaches the caller as the same
                // exception object.
                throw e;
            }
        }

        /// <summary>
        /// Sends the full sale with PUT to the bare ChickenSold route, so the Guid in the body
        /// names the record. NewImages, OrderImages and ConfirmationStatusId are not part of this
        /// DTO, so this call carries no image or status values.
        /// </summary>
        public async Task EditChickenSoldAsync(ChickenSoldModel chickenSoldModel)
        {
            ChickenSoldDto chickenSoldDto;
            try
            {
                chickenSoldDto = new ChickenSoldDto
                {

                    HouseGuid = chickenSoldModel.HouseGuid,
                    NoOfFemale = chickenSoldModel.NoOfFemale,
                    NoOfMale = chickenSoldModel.NoOfMale,
                    Note = chickenSoldModel.Note,
                    SlaughterHouseGuid = chickenSoldModel.SlaughterHouseGuid,
                    TotalQuantity = chickenSoldModel.TotalQuantity,
                    HarvestingSize = chickenSoldModel.HarvestingSize,
                    TotalWeightOfType1 = chickenSoldModel.TotalWeightOfType1,
                    TotalWeightOfType2 = chickenSoldModel.TotalWeightOfType2,
                    TotalWeightOfType3 = chickenSoldModel.TotalWeightOfType3,
                    PriceOfType1 = chickenSoldModel.PriceOfType1,
                    PriceOfType2 = chickenSoldModel.PriceOfType2,
                    PriceOfType3 = chickenSoldModel.PriceOfType3,
                    TotalRevenue = chickenSoldModel.TotalRevenue,
                    TotalWeightPerArea = chickenSoldModel.TotalWeightPerArea,
                    TransactionDate = chickenSoldModel.TransactionDate,
                    VehicleNumber = chickenSoldModel.VehicleNumber,
                    Guid = chickenSoldModel.Guid,
                    BreedingGuid = chickenSoldModel.BreedingGuid,
                    Latitude = chickenSoldModel.Latitude,
                    Longitude = chickenSoldModel.Longitude

                };

                await _genericRepository.PutAsync(
                    APISettings.BaseUrl,
                    APISettings.ChickenSold,
                    chickenSoldDto,
                    _settingsService.UserTokkenSetting);
            }
            catch (Exception e)
            {
                // Failures in the mapping or the PUT reach the caller as the same exception
                // object.
                throw e;
            }
        }

        public async Task DeleteChickenSoldAsync(string chickenSoldGuid)
        {
            try
            {
                // A null or empty guid throws a ServiceException with the str_RecordNotFound key
                // before any network call. The catch below passes it on to the caller.
                if (string.IsNullOrEmpty(chickenSoldGuid))
                {
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                else
                {
                    // The path is ChickenSold plus "/" plus the guid; no body is sent.
                    await _genericRepository.DeleteAsync(
                        APISettings.BaseUrl,
                        string.Concat(APISettings.ChickenSold, "/", chickenSoldGuid),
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
