/*
 * Per-feed totals of kilograms in and out; the remaining balance is not a property here.
 */
namespace PoutrySharedViewModels.Respone
{
    public class FeedInventoryResponse
    {
        public string FeedGuid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public double TotalInKg { get; set; }
        public double TotalOutKg { get; set; }
    }
}
