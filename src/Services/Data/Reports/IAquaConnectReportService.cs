/*
 * Fetches a single AquaConnectReportModel for one farm-house GUID asynchronously.
 */
using PoutryApps.Models.Reports;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public interface IAquaConnectReportService
    {
        Task<AquaConnectReportModel> GetReportByFarmHouseGuid(string farmHouseGuid);
    }
}
