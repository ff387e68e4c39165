/*
 * Loads the vaccine schedule report for one farm house and turns the returned DTO, with its nested
 * list of schedule rows, into the app's report model. The request is an authenticated GET on the
 * VaccineScheduleReport route plus the house guid. A null or empty guid returns a new report model
 * without calling the API.
 */
using PoutryApps.Models.Reports;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public class VaccineScheduleReportService : IVaccineScheduleReportService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public VaccineScheduleReportService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<VaccineScheduleReportModel> GetVaccineScheduleReport(string farmHouseGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new VaccineScheduleReportModel();
                }
                var url = $"{APISettings.VaccineScheduleReport}/{farmHouseGuid}";
                var res = await _genericRepository.GetAsync<PoutrySharedViewModels.Dto.VaccineSchduleReportDto>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // House guid, house name and TranstrationDate come from the top level of the
                // response. Each nested row becomes a VaccineScheduleModel with DayOld, DateUse
                // and three medication slots, and each slot keeps its guid, name and IsStatus flag
                // under the same index.
                var result = new VaccineScheduleReportModel
                {
                    HouseGuid = res.HouseGuid,
                    HouseName = res.HouseName,
                    vaccineScheduleModels = res.vaccineScheduleDto.Select(d => new VaccineScheduleModel
                    {
                        DayOld = d.DayOld,
                        MedicationGuid1 = d.MedicationGuid1,
                        MedicationGuid2 = d.MedicationGuid2,
                        MedicationGuid3 = d.MedicationGuid3,
                        MedicationName1 = d.MedicationName1,
                        MedicationName2 = d.MedicationName2,
                        MedicationName3 = d.MedicationName3,
                        DateUse = d.DateUse,
                        IsStatus1 = d.IsStatus1,
                        IsStatus2 = d.IsStatus2,
                        IsStatus3 = d.IsStatus3

                    }).ToList(),
                    TranstrationDate = res.TranstrationDate
                };

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
