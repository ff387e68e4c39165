/*
 * Asynchronous feed price standard contract whose reads are scoped by house GUID; create and
 * update both take a FeedPriceStandardModel and return a FeedPriceStandardDto, and delete takes
 * only the record's GUID.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;


namespace PoutryApps.Services.Data
{
    public interface IFeedPriceStandardService
    {
        Task<List<FeedPriceStandardModel>> GetFeedPriceStandardsByHouseGuid(string houseGuid);
        Task<FeedPriceStandardDto> CreateFeedPriceStandardAsync(FeedPriceStandardModel feedPriceStandardModel);
        Task<FeedPriceStandardDto> UpdateFeedPriceStandardAsync(FeedPriceStandardModel feedPriceStandardModel);
        Task DeleteFeedPriceStandardAsync(string feedPriceStandardGuid);
    }
}
