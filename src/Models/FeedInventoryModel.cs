/*
 * Shows one feed's stock as kilograms in and out, with text forms for display.
 */
namespace PoutryApps.Models
{
    public class FeedInventoryModel
    {
        public string FeedGuid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public double TotalInKg { get; set; }
        public double TotalOutKg { get; set; }
        /// <summary>
        /// Stock is in minus out. For example, 1500.5 in and 250 out give "1,250.5"; the format
        /// groups thousands and keeps up to two decimals, following the current culture.
        /// </summary>
        public string InStockText => (TotalInKg - TotalOutKg).ToString("#,0.##");
        public string TotalInKgText => TotalInKg.ToString("#,0.##");
        public string TotalOutKgText => TotalOutKg.ToString("#,0.##");
    }
}
