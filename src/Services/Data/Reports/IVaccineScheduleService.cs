/*
 * Asynchronous vaccine schedule contract: create returns a VaccineScheduleDto, reads go by farm
 * GUID for a list or by schedule GUID for one item, and edit and delete return only a Task.
 */
using PoutryApps.Models.Reports;
using PoutrySharedViewModels.Dto;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public interface IVaccineScheduleService
    {

        Task<VaccineScheduleDto> CreateVaccineScheduleAsync(VaccineScheduleModel vaccineScheduleModel);
        Task<List<VaccineScheduleModel>> GetListVaccineScheduleByFarmGuid(string farmGuid);
        Task<VaccineScheduleModel> GetVaccineScheduleByGuid(string vaccineScheduleGuid);
        Task EditVaccineScheduleAsync(VaccineScheduleModel vaccineSchedule);
        Task DeleteVaccineScheduleAsync(string vaccineScheduleGuid);
    }
}
