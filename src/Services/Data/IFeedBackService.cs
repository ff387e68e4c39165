/*
 * Asynchronous feedback contract: list FeedBackModel items per farm-house GUID, create or update
 * from a model returning a FeedBackDto, and delete by the record's GUID string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PoutryApps.Models;
using PoutrySharedViewModels.Dto;


namespace PoutryApps.Services.Data
{
    public interface IFeedBackService
    {
        Task<List<FeedBackModel>> GetFeedBacksByFarmHouseGuid(string farmHouseGuid);
        Task<FeedBackDto> CreateFeedBackAsync(FeedBackModel feedBackModel);
        Task<FeedBackDto> UpdateFeedBackAsync(FeedBackModel feedBackModel);
        Task DeleteFeedBackAsync(string feedBackGuid);
    }
}
