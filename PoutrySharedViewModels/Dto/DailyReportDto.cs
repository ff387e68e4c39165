/*
 * One report row per house, with removal and feed intake totals held as doubles.
 */
namespace PoutrySharedViewModels.Dto
{
    public class DailyReportDto
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public double ChickenRemovals { get; set; }
        public double ChickenFeedInTakes { get; set; }
    }
}
