/*
 * Asynchronous feed-out contract keyed by GUID strings: list per house, create returning a
 * FeedOutDto, while edit and delete complete with a plain Task and no result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IFeedOutService
    {
        Task<List<FeedOutModel>> GetFeedOutsAsync(string houseGuid);
        Task<FeedOutDto> CreateFeedOutAsync(FeedOutModel feedOutModel);
        Task EditFeedOutAsync(FeedOutModel feedOutModel);
        Task DeleteFeedOutAsync(string feedOutGuid);
    }
}
