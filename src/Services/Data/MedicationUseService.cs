/*
 * Reads and writes a house's medication use records through the generic repository, using the user
 * token from settings. Reads map each MedicationUseDto to a MedicationUseModel, including CanEdit.
 * Create and edit share a static ToDto that copies the editable fields, and edit then adds the
 * Guid. Nothing is cached and no farm is read from settings, so the house Guid on the model
 * decides where a record belongs.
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
    /// Medication uses of one house; CanEdit comes from the server.
    /// </summary>
    public class MedicationUseService : IMedicationUseService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingService;

        public MedicationUseService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingService = settingService;
        }

        public async Task<List<MedicationUseModel>> GetMedicationUsesAsync(string houseGuid)
        {
            try
            {
                // A null or empty house Guid returns an empty list without making a request.
                if (string.IsNullOrEmpty(houseGuid))
                    return new List<MedicationUseModel>();

                var url = $"{APISettings.MedicationUse}/{houseGuid}";
                var medicationUses = await _genericRepository.GetAsync<List<MedicationUseDto>>(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
                // CanEdit is read here but never sent back by ToDto, so the server's value is its
                // only source.
                return medicationUses.Select(mu => new MedicationUseModel
                {
                    Guid = mu.Guid,
                    HouseGuid = mu.HouseGuid,
                    EventDate = mu.EventDate,
                    MedicationLotGuid = mu.MedicationLotGuid,
                    MedicationLotNumber = mu.MedicationLotNumber,
                    MedicationName = mu.MedicationName,
                    UsingPeriod_Days = mu.UsingPeriod_Days,
                    AmountOfWater = mu.AmountOfWater,
                    MedicationUseMethodId = mu.MedicationUseMethodId,
                    ResponsiblePerson = mu.ResponsiblePerson,
                    Dosing = mu.Dosing,
                    CanEdit = mu.CanEdit
                }).ToList();
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task<MedicationUseDto> CreateMedicationUseAsync(MedicationUseModel medicationUseModel)
        {
            try
            {
                var medicationUse = ToDto(medicationUseModel);
                // The DTO the server returns is passed back as is; this service does not map it to
                // a model.
                return await _genericRepository.PostAsync(APISettings.BaseUrl, APISettings.MedicationUse, medicationUse, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task EditMedicationUseAsync(MedicationUseModel medicationUseModel)
        {
            try
            {
                var medicationUse = ToDto(medicationUseModel);
                // Guid is set after ToDto, which never copies it, so the PUT names the record
                // being changed.
                medicationUse.Guid = medicationUseModel.Guid;
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.MedicationUse, medicationUse, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        public async Task DeleteMedicationUseAsync(string medicationUseGuid)
        {
            try
            {
                // A missing Guid fails before any request is sent, throwing a ServiceException
                // that carries the str_RecordNotFound key.
                if (string.IsNullOrEmpty(medicationUseGuid))
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));

                // The record Guid goes in the path, as in {MedicationUse}/{guid}, the same base
                // path the list read uses with a house Guid.
                var url = $"{APISettings.MedicationUse}/{medicationUseGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingService.UserTokkenSetting);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// It can be static because it reads no settings, unlike MedicationService.ToDto; it leaves
        /// out Guid and CanEdit, so create sends neither.
        /// </summary>
        private static MedicationUseDto ToDto(MedicationUseModel medicationUseModel)
        {
            return new MedicationUseDto
            {
                HouseGuid = medicationUseModel.HouseGuid,
                EventDate = medicationUseModel.EventDate,
                MedicationLotGuid = medicationUseModel.MedicationLotGuid,
                MedicationLotNumber = medicationUseModel.MedicationLotNumber,
                MedicationName = medicationUseModel.MedicationName,
                UsingPeriod_Days = medicationUseModel.UsingPeriod_Days,
                AmountOfWater = medicationUseModel.AmountOfWater,
                MedicationUseMethodId = medicationUseModel.MedicationUseMethodId,
                ResponsiblePerson = medicationUseModel.ResponsiblePerson,
                Dosing = medicationUseModel.Dosing
            };
        }
    }
}
