/*
 * Daily report contract: a farm GUID and a date give a DailyReportModel list, while a house GUID
 * and a date give one detail model.
 */
using PoutryApps.Models.Reports;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public interface IDailyReportService
    {
        Task<List<DailyReportModel>> GetDailyReportAsync(string farmGuid, DateTime date);
        Task<DailyReportDetailModel> GetDailyReportDetailAsync(string houseGuid, DateTime date);
    }
}
