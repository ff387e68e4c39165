/*
 * Fetches one farm house's AquaConnect summary report from the API and copies it into the app's
 * report model. The method builds the path from APISettings.AquaConnectReport and the house guid.
 * It sends an authenticated GET through the shared repository, reading the user token from
 * settings on each call, and maps the returned DTO field by field. A missing guid returns an empty
 * model without any network call.
 */
using PoutryApps.Models.Reports;
using PoutryApps.Repository;
using PoutryApps.Services.General;
using PoutryApps.Settings;
using System;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public class AquaConnectReportService : IAquaConnectReportService
    {
        private readonly IGenericRepository _genericRepository;
        private readonly ISettingService _settingsService;

        public AquaConnectReportService(IGenericRepository genericRepository, ISettingService settingService)
        {
            _genericRepository = genericRepository;
            _settingsService = settingService;
        }

        /// <summary>
        /// A null or empty guid returns a new model and makes no request; otherwise the path is the
        /// report route, a slash, then the guid.
        /// </summary>
        public async Task<AquaConnectReportModel> GetReportByFarmHouseGuid(string farmHouseGuid)
        {
            try
            {
                if (string.IsNullOrEmpty(farmHouseGuid))
                {
                    return new AquaConnectReportModel();
                }
                var url = $"{APISettings.AquaConnectReport}/{farmHouseGuid}";
                var getReport = await _genericRepository.GetAsync<PoutrySharedViewModels.Dto.ReportDto>(APISettings.BaseUrl, url, _settingsService.UserTokkenSetting);
                // The null-conditional reads mean a null response gives a model with every figure
                // at 0, so a caller cannot tell a missing report from one whose values really are
                // zero.
                var result = new AquaConnectReportModel
                {
                    StockingDensity = getReport?.StockingDensity ?? 0,
                    CulturePeriod = getReport?.CulturePeriod ?? 0,
                    AverageDailyGrowth = getReport?.AverageDailyGrowth ?? 0,
                    Production = getReport?.Production ?? 0,
                    SurvivalRate = getReport?.SurvivalRate ?? 0,
                    TotalOfFeed = getReport?.TotalOfFeed ?? 0,
                    FCR = getReport?.FCR ?? 0,
                    FCRFingerling = getReport?.FCRFingerling ?? 0,
                    FeedCost = getReport?.FeedCost ?? 0,
                    PostLarvaeCost = getReport?.PostLarvaeCost ?? 0,
                    TotalWeightOfHarvesting = getReport?.TotalWeightOfHarvesting ?? 0,
                    TotalRevenue = getReport?.TotalRevenue ?? 0,
                    TotalInvestment = getReport?.TotalInvestment ?? 0,
                    ProductionCost = getReport?.ProductionCost ?? 0,
                    Profit = getReport?.Profit ?? 0,
                    ProfitPerkg = getReport?.ProfitPerkg ?? 0
                };
                return result;
            }
            catch (Exception ex)
            {
                // Any exception from the request or the mapping reaches the caller; nothing is
                // logged or replaced here.
                throw ex;
            }
        }
    }
}
