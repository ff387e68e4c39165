/*
 * Asynchronous feed contract: list feeds, read FeedInventoryModel rows per farm house, create or
 * update returning a FeedDto, and delete by GUID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;

namespace PoutryApps.Services.Data
{
    public interface IFeedService
    {
        /// <summary>
        /// Both parameters are optional, so GetFeedsAsync() passes skip 0 and a null search key.
        /// </summary>
        Task<List<FeedModel>> GetFeedsAsync(int skip = 0, string feedSearchKey = null);
        Task<List<FeedInventoryModel>> GetFeedInventories(string farmHouseGuid);
        Task<FeedDto> CreateFeedAsync(FeedModel feedModel);
        Task<FeedDto> UpdateFeedAsync(FeedModel feedModel);
        Task DeleteFeedAsync(string feedGuid);
    }
}
