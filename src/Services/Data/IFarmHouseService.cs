/*
 * Declares farm house operations: a read-write CachedFarmHouseGuid, base and full house lists,
 * create returning a FarmHouseDto, edit, and closing a chicken lot for a given farm house Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Farm houses, the selected house and closing a chicken lot.
    /// </summary>
    public interface IFarmHouseService
    {
        string CachedFarmHouseGuid { get; set; }
        Task<List<FarmHouseBaseModel>> GetFarmHouseBaseListAsync();
        Task<List<FarmHouseModel>> GetFarmHouseListAsync();
        Task<FarmHouseDto> CreateFarmHouseAsync(FarmHouseModel farmHouseViewModel);
        Task EditFarmHouseAsync(FarmHouseModel farmHouseViewModel);
        Task CloseChickenLotAsync(string farmHouseGuid);
    }
}
