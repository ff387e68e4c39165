/*
 * Asynchronous FCR report lookup returning AverageDailyGrowth_FCRModel rows for one farm-house
 * GUID.
 */
using PoutryApps.Models.Reports;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public interface IFCRReportService
    {
        Task<List<AverageDailyGrowth_FCRModel>> GetFCRReportByFarmHouseGuid(string farmHouseGuid);
    }
}
