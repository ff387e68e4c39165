/*
 * Lookup contract for reference lists: each of its seven methods takes no parameters and returns a
 * Task of a model list; two omit the Async suffix but are awaited the same way.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;

namespace PoutryApps.Services.Data
{
    public interface IMasterDataService
    {
        Task<List<ChickenRemovalMethodModel>> GetChickenRemovalMethodsAsync();
        Task<List<MedicationUseMethodModel>> GetMedicationUseMethodsAsync();
        Task<List<DisinfectantTargetModel>> GetDisinfectantTargetsAsync();
        Task<List<EnterHouseDisinfectionChecklistModel>> GetEnterHouseDisinfectionChecklists();
        Task<List<EmployeeGenderModel>> GetEmployeeGendersAsync();
        Task<List<VehicleTypeModel>> GetVehicleTypesAsync();
        Task<List<HouseCleanChecklistModel>> GetHouseCleanChecklists();
    }
}
