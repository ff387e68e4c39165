/*
 * Asynchronous medication contract whose reads come in pairs, each with a FromServer variant of
 * the same signature, for the full list and for a list filtered by an integer type id; create
 * returns a MedicationDto, and edit and delete return a plain Task.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IMedicationService
    {
        Task<List<MedicationModel>> GetMedicationsAsync();
        Task<List<MedicationModel>> GetMedicationsFromServerAsync();
        Task<List<MedicationModel>> GetMedicationsByTypeIdAsync(int medicationByTypeId);
        Task<List<MedicationModel>> GetMedicationsByTypeIdFromServerAsync(int medicationByTypeId);
        Task<MedicationDto> CreateMedicationAsync(MedicationModel medicationModel);
        Task EditMedicationAsync(MedicationModel medicationModel);
        Task DeleteMedicationAsync(string medicationGuid);
    }
}
