/*
 * Declares chicken sale operations keyed by house Guid for reading and by record Guid for
 * deleting; only create returns a ChickenSoldDto, and edit completes with no value.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    /// <summary>
    /// Chicken sales of one house.
    /// </summary>
    public interface IChickenSoldService
    {
        Task<List<ChickenSoldModel>> GetChickenSoldsAsync(string houseGuid);
        Task<ChickenSoldDto> CreateChickenSoldAsync(ChickenSoldModel chickenSoldModel);
        Task EditChickenSoldAsync(ChickenSoldModel chickenSoldModel);
        Task DeleteChickenSoldAsync(string chickenSoldGuid);
    }
}
