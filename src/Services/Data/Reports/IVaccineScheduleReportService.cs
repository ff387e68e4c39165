/*
 * Returns one VaccineScheduleReportModel for a farm-house GUID asynchronously.
 */
using PoutryApps.Models.Reports;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public interface IVaccineScheduleReportService
    {
        Task<VaccineScheduleReportModel> GetVaccineScheduleReport(string farmHouseGuid);
    }
}
