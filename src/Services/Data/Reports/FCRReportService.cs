/*
 * Retrieves the per-day FCR and average daily growth series for one farm house. An empty guid
 * gives an empty list with no request. Otherwise an authenticated GET through the shared
 * repository returns DTOs, and these are copied into the app's model list.
 */
using PoutryApps.Models.Reports;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public class FCRReportService : IFCRReportService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public FCRReportService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<AverageDailyGrowth_FCRModel>> GetFCRReportByFarmHouseGuid(string farmHouseGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new List<AverageDailyGrowth_FCRModel>();
                }
                var url = $"{APISettings.AverageDailyGrowth_FCRReport}/{farmHouseGuid}";
                var getReport = await _genericRepository.GetAsync<List<PoutrySharedViewModels.Dto.AverageDailyGrowth_FCRDto>>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // Only FCR, AverageDailyGrowth and DayOld are copied, and the list keeps the
                // server's order; nothing here sorts it by DayOld.
                var result = getReport.Select(x => new AverageDailyGrowth_FCRModel
                {
                    FCR = x.FCR,
                    AverageDailyGrowth = x.AverageDailyGrowth,
                    DayOld = x.DayOld
                }).ToList();
                return result;
            }
            catch (Exception ex)
            {
                // Failures from the request or the mapping are passed on to the caller.
                throw ex;
            }

        }
    }
}
