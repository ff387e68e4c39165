/*
 * Feed report lookup that returns FeedOutModel rows for one farm-house GUID, reusing the feed-out
 * model type.
 */
using PoutryApps.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PoutryApps.Services.Data.Reports
{
    public interface IFeedReportService
    {
        Task<List<FeedOutModel>> GetFeedReportByFarmHouseGuid(string farmHouseGuid);
    }
}
