/*
 * Asynchronous medication lot contract: the list takes no house or farm key, create returns a
 * MedicationLotDto, and edit and delete return a plain Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;


namespace PoutryApps.Services.Data
{
    public interface IMedicationLotService
    {
        Task<List<MedicationLotModel>> GetMedicationLotsAsync();
        Task<MedicationLotDto> CreateMedicationLotAsync(MedicationLotModel medicationLotModel);
        Task EditMedicationLotAsync(MedicationLotModel medicationLotModel);
        Task DeleteMedicationLotAsync(string medicationLotGuid);
    }
}
