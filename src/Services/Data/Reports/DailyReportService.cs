/*
 * Loads daily reports for a given day, either for a whole farm or for a single house. Both methods
 * build a path from a route in APISettings, the guid and the date. They then send an authenticated
 * GET through the shared repository with the user token from settings. The farm call maps each
 * returned DTO into a list entry, while the house call reads the response straight into the detail
 * model.
 */
using System;
using PoutryApps.Models.Reports;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using System.Threading.Tasks;
using PoutryApps.Settings;
using System.Collections.Generic;
using System.Linq;

namespace PoutryApps.Services.Data.Reports
{
    public class DailyReportService : IDailyReportService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;
        public DailyReportService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        public async Task<List<DailyReportModel>> GetDailyReportAsync(string farmGuid, DateTime date)
        {
            try
            {
                // A null or empty farm guid returns an empty list and makes no request.
                if (string.IsNullOrEmpty(farmGuid))
                {
                    return new List<DailyReportModel>();
                }
                // The date is written as a four-digit year, month and day joined by hyphens, so
                // any time of day is dropped and two times on the same day request the same URL.
                var url = $"{APISettings.DailyReport}/{farmGuid}/{date.ToString("yyyy-MM-dd")}";
                var response = await _genericRepository.GetAsync<List<PoutrySharedViewModels.Dto.DailyReportDto>>
                (APISettings.BaseUrl,
                url,
                _settingsService.UserTokkenSetting);
                // Each DTO becomes one entry in the order received; HouseName is copied into
                // farmHouses.
                var result = response.Select(d => new DailyReportModel
                {
                    farmHouses = d.HouseName,
                    HouseGuid = d.HouseGuid,
                    ChickenRemovals = d.ChickenRemovals,
                    ChickenFeedInTakes = d.ChickenFeedInTakes
                }).ToList();
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<DailyReportDetailModel> GetDailyReportDetailAsync(string houseGuid, DateTime date)
        {
            try
            {
                if (string.IsNullOrEmpty(houseGuid))
                {
                    return new DailyReportDetailModel();
                }
                var url = $"{APISettings.DailyReportDetail}/{houseGuid}/{date.ToString("yyyy-MM-dd")}";
                // There is no DTO mapping step here: the API response is deserialized directly as
                // DailyReportDetailModel.
                var result = await _genericRepository.GetAsync<DailyReportDetailModel>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
