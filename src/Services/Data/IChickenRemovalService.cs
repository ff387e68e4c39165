/*
 * Declares the chicken removal contract: list the removals of a house by its Guid, create one and
 * receive its ChickenRemovalDto, edit with no result, and delete by the record's Guid.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Chickens removed from a house.
    /// </summary>
    public interface IChickenRemovalService
    {
        Task<ChickenRemovalDto> CreateChickenRemovalAsync(ChickenRemovalModel chickenRemovalModel);
        Task EditChickenRemovalAsync(ChickenRemovalModel chickenRemovalModel);
        Task<List<ChickenRemovalModel>> GetChickenRemovalsAsync(string houseGuid);
        Task DeleteChickenRemovalAsync(string chickenRemovalGuid);
    }
}
