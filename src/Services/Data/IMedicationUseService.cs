/*
 * Asynchronous medication-use contract with reads scoped by house GUID; create returns a
 * MedicationUseDto, and edit and delete return only a Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;


namespace PoutryApps.Services.Data
{
    public interface IMedicationUseService
    {
        Task<List<MedicationUseModel>> GetMedicationUsesAsync(string houseGuid);
        Task<MedicationUseDto> CreateMedicationUseAsync(MedicationUseModel medicationUseModel);
        Task EditMedicationUseAsync(MedicationUseModel medicationUseModel);
        Task DeleteMedicationUseAsync(string medicationUseGuid);
    }
}
