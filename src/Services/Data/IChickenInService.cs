/*
 * Defines two reads of chick placements, one for a single house keyed by its Guid string and one
 * for the whole farm with no argument, plus create, edit and delete; only create returns a DTO.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Chick placements per house or for the whole farm.
    /// </summary>
    public interface IChickenInService
    {
        Task<List<ChickenInModel>> GetChickenInsAsync(string houseGuid);
        Task<List<ChickenInModel>> GetChickenInsByFarmAsync();
        Task<ChickenInDto> CreateChickenInAsync(ChickenInModel chickenInModel);
        Task EditChickenInAsync(ChickenInModel chickenInModel);
        Task DeleteChickenInAsync(string chickenInGuid);
    }
}
