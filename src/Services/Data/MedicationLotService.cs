/*
 * Reads and writes the farm's medication lots through the generic repository, always sending the
 * user token from settings. Reads copy MedicationLotDto into MedicationLotModel field by field.
 * Create and edit build a DTO from the model and stamp it with the farm Guid from settings rather
 * than one supplied by the caller. Nothing is cached, so each call is a round trip.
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
    /// <summary>
    /// Medication lots of the farm held in settings; the server lists unfinished lots only.
    /// </summary>
    public class MedicationLotService : IMedicationLotService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public MedicationLotService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<MedicationLotModel>> GetMedicationLotsAsync()
        {
            try
            {
                var farmGuid = _settingService.FarmGuidSetting;
                // With no farm selected, the method returns an empty list without making any
                // request.
                if (string.IsNullOrEmpty(farmGuid))
                    return new List<MedicationLotModel>();

                var url = $"{APISettings.MedicationLot}/{farmGuid}";
                var medicationLots = await _genericRepository.GetAsync<List<MedicationLotDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // Only these five fields are carried over; a field added to the DTO stays off the
                // model until it is copied here.
                return medicationLots.Select(ml => new MedicationLotModel
                {
                    Guid = ml.Guid,
                    LotNumber = ml.LotNumber,
                    MedicationGuid = ml.MedicationGuid,
                    MedicationName = ml.MedicationName,
                    IsFinished = ml.IsFinished
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<MedicationLotDto> CreateMedicationLotAsync(MedicationLotModel medicationLotModel)
        {
            try
            {
                // No Guid is set on create, and FarmGuid always comes from settings, so a lot is
                // filed under the currently selected farm; the DTO the server returns is passed
                // back as is.
                var medicationLot = new MedicationLotDto
                {
                    LotNumber = medicationLotModel.LotNumber,
                    MedicationGuid = medicationLotModel.MedicationGuid,
                    MedicationName = medicationLotModel.MedicationName,
                    IsFinished = medicationLotModel.IsFinished,
                    FarmGuid = _settingService.FarmGuidSetting
                };
                return await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.MedicationLot, medicationLot, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task EditMedicationLotAsync(MedicationLotModel medicationLotModel)
        {
            try
            {
                // Unlike create, the Guid is copied so the PUT identifies the existing lot; the
                // URL is the same as for create, with no Guid in the path.
                var medicationLot = new MedicationLotDto
                {
                    Guid = medicationLotModel.Guid,
                    LotNumber = medicationLotModel.LotNumber,
                    MedicationGuid = medicationLotModel.MedicationGuid,
                    MedicationName = medicationLotModel.MedicationName,
                    IsFinished = medicationLotModel.IsFinished,
                    FarmGuid = _settingService.FarmGuidSetting
                };
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.MedicationLot, medicationLot, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task DeleteMedicationLotAsync(string medicationLotGuid)
        {
            try
            {
                // A null or empty Guid fails before any request, throwing a ServiceException that
                // carries the str_RecordNotFound key.
                if (string.IsNullOrEmpty(medicationLotGuid))
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));

                var url = $"{APISettings.MedicationLot}/{medicationLotGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
