/*
 * Moves chicken-in records between the server's ChickenInDto and the app's ChickenInModel through
 * the generic repository, with no caching. Reads come either per house, by a guid passed in, or
 * per farm, by the farm guid held in the settings service. Both reads return an empty list without
 * a request when that guid is null or empty. Create and edit copy the model's fields into a DTO
 * and post or put it to the same ChickenIn endpoint, with edit also carrying the record's guid,
 * while delete puts the guid in the URL. Every request carries the user token from the settings
 * service, and each catch block rethrows the exception it caught.
 */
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
using System.Threading.Tasks;

namespace PoutryApps.Services.Data
{
    public class ChickenInService : IChickenInService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        /// <summary>
        /// Unlike the breeding services this class takes no blob cache, so each read goes to the
        /// server.
        /// </summary>
        public ChickenInService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<ChickenInModel>> GetChickenInsAsync(string houseGuid)
        {
            try
            {
                // No house means an empty list and no request. Otherwise the endpoint is the house
                // guid appended to ChickenIn, so "h2" gives "{ChickenIn}/h2".
                if (string.IsNullOrEmpty(houseGuid)) return new List<ChickenInModel>();
                var urlEndPoint = $"{APISettings.ChickenIn}/{houseGuid}";
                // Every DTO field is copied, including HouseName, Supplier, BreedingName,
                // BreedingId and BreedingSupplierId, which the create and edit DTOs below never
                // set.
                var houses = (await _genericRepository.GetAsync<List<ChickenInDto>>(APISettings.BaseUrl, urlEndPoint,
                                                                                  _settingsService.UserTokkenSetting)).Select(cid => new ChickenInModel
                                                                                  {
                                                                                      CertNumber = cid.CertNumber,
                                                                                      Guid = cid.Guid,
                                                                                      HouseGuid = cid.HouseGuid,
                                                                                      NoChickenIn = cid.NoChickenIn,
                                                                                      Note = cid.Note,
                                                                                      TransactionDate = cid.TransactionDate,
                                                                                      BreedingGuid = cid.BreedingGuid,
                                                                                      BreedingSupplierGuid = cid.BreedingSupplierGuid,
                                                                                      HouseName = cid.HouseName,
                                                                                      TotalPriceOfFingerling = cid.TotalPriceOfFingerling,
                                                                                      Density = cid.Density,
                                                                                      WeightOfFingerling = cid.WeightOfFingerling,
                                                                                      Biomas = cid.Biomas,
                                                                                      Supplier = cid.Supplier,
                                                                                      BreedingName = cid.BreedingName,
                                                                                      BreedingId = cid.BreedingId,
                                                                                      BreedingSupplierId = cid.BreedingSupplierId,
                                                                                      Latitude = cid.Latitude,
                                                                                      Longitude = cid.Longitude,
                                                                                    }).ToList();
                return houses;
            }

            catch (Exception exception)
            {
                // Repository failures end up here and are rethrown. If GetAsync returned null,
                // Select would throw ArgumentNullException, and that would be rethrown here too.
                throw exception;
            }
        }


        public async Task<List<ChickenInModel>> GetChickenInsByFarmAsync()
        {
            try
            {
                // The farm comes from settings rather than a parameter, so this returns an empty
                // list until a farm guid has been stored there.
                var farmGuid = _settingsService.FarmGuidSetting;
                if (string.IsNullOrEmpty(farmGuid)) return new List<ChickenInModel>();
                // The per-farm list uses its own ChickenInByFarm endpoint with the farm guid as
                // the last segment.
                var urlEndPoint = $"{APISettings.ChickenInByFarm}/{farmGuid}";
                // This mapping copies fewer fields than the per-house read. Price, density,
                // weight, biomass, supplier and the breeding name and ids are not copied and keep
                // whatever values a new ChickenInModel starts with.
                var houses = (await _genericRepository.GetAsync<List<ChickenInDto>>(APISettings.BaseUrl, urlEndPoint,
                                                                                  _settingsService.UserTokkenSetting)).Select(cid => new ChickenInModel
                                                                                  {
                                                                                      CertNumber = cid.CertNumber,
                                                                                      Guid = cid.Guid,
                                                                                      HouseGuid = cid.HouseGuid,
                                                                                      NoChickenIn = cid.NoChickenIn,
                                                                                      Note = cid.Note,
                                                                                      TransactionDate = cid.TransactionDate,
                                                                                      BreedingGuid = cid.BreedingGuid,
                                                                                      BreedingSupplierGuid = cid.BreedingSupplierGuid,
                                                                                      HouseName = cid.HouseName,
                                                                                      Latitude = cid.Latitude,
                                                                                      Longitude = cid.Longitude,
                                                                                    }).ToList();
                return houses;
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }

        public async Task<ChickenInDto> CreateChickenInAsync(ChickenInModel chickenInModel)
        {
            try
            {
                // The new record's Guid is left unset, and so are the display names and ids. The
                // rest of the model's fields, including the coordinates, are sent.
                var chickenIn = new ChickenInDto
                { 
                CertNumber = chickenInModel.CertNumber,
                HouseGuid = chickenInModel.HouseGuid,
                NoChickenIn = chickenInModel.NoChickenIn,
                Note = chickenInModel.Note,
                BreedingGuid = chickenInModel.BreedingGuid,
                BreedingSupplierGuid = chickenInModel.BreedingSupplierGuid,
                TransactionDate = chickenInModel.TransactionDate,
                TotalPriceOfFingerling = chickenInModel.TotalPriceOfFingerling,
                Density = chickenInModel.Density,
                WeightOfFingerling = chickenInModel.WeightOfFingerling,
                Biomas = chickenInModel.Biomas,
                Latitude = chickenInModel.Latitude,
                Longitude = chickenInModel.Longitude,

                };

                // The DTO the repository returns from the post is handed back unchanged, with no
                // model mapping.
                return await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.ChickenIn, chickenIn, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }


        /// <summary>
        /// Unlike create, this returns no value: the result of the put is awaited and discarded.
        /// </summary>
        public async Task EditChickenInAsync(ChickenInModel chickenInModel)
        {
            try
            {
                // Same fields as create plus Guid, which identifies the record to replace, since
                // the put goes to the base ChickenIn endpoint with no guid in the path.
                var chickenInDto = new ChickenInDto
                {
                    CertNumber = chickenInModel.CertNumber,
                    HouseGuid = chickenInModel.HouseGuid,
                    NoChickenIn = chickenInModel.NoChickenIn,
                    Note = chickenInModel.Note,
                    BreedingGuid = chickenInModel.BreedingGuid,
                    BreedingSupplierGuid = chickenInModel.BreedingSupplierGuid,
                    TransactionDate = chickenInModel.TransactionDate,
                    Guid = chickenInModel.Guid,
                    TotalPriceOfFingerling = chickenInModel.TotalPriceOfFingerling,
                    Density = chickenInModel.Density,
                    WeightOfFingerling = chickenInModel.WeightOfFingerling,
                    Biomas = chickenInModel.Biomas,
                    Latitude = chickenInModel.Latitude,
                    Longitude = chickenInModel.Longitude
                };
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.ChickenIn, chickenInDto, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }

        public async Task DeleteChickenInAsync(string chickenInGuid)
        {
            try
            {
                // A null or empty guid throws ServiceException with the "str_RecordNotFound" key
                // before any request, and the catch below rethrows that same exception object.
                if (string.IsNullOrEmpty(chickenInGuid))
                {
                    ErrorResponse errorResponse = new ErrorResponse(new string[] { "str_RecordNotFound" });
                    throw new ServiceException(errorResponse);
                }

                // For "c9" the delete goes to "{ChickenIn}/c9".
                var urlEndPoint = $"{APISettings.ChickenIn}/{chickenInGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, urlEndPoint, _settingsService.UserTokkenSetting);
            }

            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
