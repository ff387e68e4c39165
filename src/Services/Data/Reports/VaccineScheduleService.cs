/*
 * Creates, reads, edits and deletes vaccine schedules through the API, converting between the
 * app's VaccineScheduleModel and the shared VaccineScheduleDto. Create and edit both use the bare
 * VaccineSchedule route, with POST and PUT; lookups and delete add a guid to a route. The read
 * methods copy medication names, while create and edit send medication guids. A model loaded here
 * therefore needs its medication guids and FarmGuid set before it goes to the edit call.
 */
using PoutryApps.Models.Reports;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using PoutrySharedViewModels.Exceptions;
using PoutrySharedViewModels.Response;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{

    public class VaccineScheduleService : IVaccineScheduleService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public VaccineScheduleService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }
        /// <summary>
        /// Create vaccine Schedule
        /// </summary>
        /// <param name="vaccineScheduleModel">Vaccine Schedule model</param>
        public async Task<PoutrySharedViewModels.Dto.VaccineScheduleDto> CreateVaccineScheduleAsync(VaccineScheduleModel vaccineScheduleModel)
        {
            try
            {
                // The payload is the house guids, farm guid, day and three medication guids; Guid
                // and the medication names are not set.
                PoutrySharedViewModels.Dto.VaccineScheduleDto vaccine = new PoutrySharedViewModels.Dto.VaccineScheduleDto
                {
                    ListHouseGuid = vaccineScheduleModel.ListHouseGuid,
                    MedicationGuid1 = vaccineScheduleModel.MedicationGuid1,
                    FarmGuid = vaccineScheduleModel.FarmGuid,
                    MedicationGuid2 = vaccineScheduleModel.MedicationGuid2,
                    MedicationGuid3 = vaccineScheduleModel.MedicationGuid3,
                    DayOld = vaccineScheduleModel.DayOld
                };
                var url = APISettings.VaccineSchedule;
                // The POST response is returned as a deserialized DTO, not mapped back into a
                // model.
                var response = await _genericRepository.PostAsync<PoutrySharedViewModels.Dto.VaccineScheduleDto>(APISettings.BaseUrl, url, vaccine, _settingsService.UserTokkenSetting);
                return response;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Get List vaccine schedule by farm guid
        /// </summary>
        /// <param name="farmGuid">farm guid</param>
        public async Task<List<VaccineScheduleModel>> GetListVaccineScheduleByFarmGuid(string farmGuid)
        {
            try
            {
                // The farm guid is appended as given; unlike the other getters in this class,
                // there is no empty check first.
                var url = $"{APISettings.VaccineScheduleListByFarmGuid}/{farmGuid}";
                var response = await _genericRepository.GetAsync<List<PoutrySharedViewModels.Dto.VaccineScheduleDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // Only the guid, day and three medication names are mapped, and the list is then
                // sorted ascending by DayOld. OrderBy is stable, so rows with the same DayOld keep
                // the API's order.
                var result = response.Select(d => new VaccineScheduleModel
                {
                    Guid = d.Guid,
                    DayOld = d.DayOld,
                    MedicationName1 = d.MedicationName1,
                    MedicationName2 = d.MedicationName2,
                    MedicationName3 = d.MedicationName3,
                }).OrderBy(v => v.DayOld).ToList();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        public async Task<VaccineScheduleModel> GetVaccineScheduleByGuid(string vaccineScheduleGuid)
        {
            try
            {
                // A null or empty guid returns a blank model instead of calling the API.
                if (string.IsNullOrEmpty(vaccineScheduleGuid))
                {
                    return new VaccineScheduleModel();
                }
                var url = $"{APISettings.VaccineScheduleByGuid}/{vaccineScheduleGuid}";
                var response = await _genericRepository.GetAsync<PoutrySharedViewModels.Dto.VaccineScheduleDto>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // ListHouseGuid is copied, but FarmGuid and the three medication guids are not.
                var result = new VaccineScheduleModel()
                {
                    Guid = response.Guid,
                    DayOld = response.DayOld,
                    ListHouseGuid = response.ListHouseGuid,
                    MedicationName1 = response.MedicationName1,
                    MedicationName2 = response.MedicationName2,
                    MedicationName3 = response.MedicationName3
                };
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task EditVaccineScheduleAsync(VaccineScheduleModel vaccineSchedule)
        {
            try
            {
                // The guid goes in the request body, because the PUT targets the bare
                // VaccineSchedule route with no guid in the URL.
                var editVaccineSchedule = new PoutrySharedViewModels.Dto.VaccineScheduleDto()
                {
                    Guid = vaccineSchedule.Guid,
                    DayOld = vaccineSchedule.DayOld,
                    FarmGuid = vaccineSchedule.FarmGuid,
                    ListHouseGuid = vaccineSchedule.ListHouseGuid,
                    MedicationGuid1 = vaccineSchedule.MedicationGuid1,
                    MedicationGuid2 = vaccineSchedule.MedicationGuid2,
                    MedicationGuid3 = vaccineSchedule.MedicationGuid3,
                };
                // This is the non-generic PutAsync, so any response body is not returned and the
                // method completes with no result.
                await _genericRepository.PutAsync(APISettings.BaseUrl, APISettings.VaccineSchedule, editVaccineSchedule, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Delete Vaccine Schedule
        /// </summary>
        /// <param name="vaccineScheduleGuid">Vaccine Schedule Guid</param>
        public async Task DeleteVaccineScheduleAsync(string vaccineScheduleGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(vaccineScheduleGuid))
                {
                    // This ServiceException is thrown inside the try, so the catch below rethrows
                    // it and the caller gets it with the str_RecordNotFound key.
                    throw new ServiceException(new ErrorResponse("str_RecordNotFound"));
                }
                var url = $"{APISettings.VaccineSchedule}/{vaccineScheduleGuid}";
                await _genericRepository.DeleteAsync(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
