/*
 * Holds a farm's standard price for one feed, as a decimal, together with the date the entry was
 * created.
 */
using System;

namespace PoutryApps.Models
{
    public class FeedPriceStandardModel
    {
        public string Guid { get; set; }
        public string FarmGuid { get; set; }
        public string FeedGuid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public decimal FeedPrice { get; set; }
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// CreatedDate is not set here, so it stays DateTime.MinValue until it is assigned.
        /// </summary>
        public FeedPriceStandardModel()
        {
        }

        /// <summary>
        /// Sets only FarmGuid; CreatedDate again stays at DateTime.MinValue.
        /// </summary>
        public FeedPriceStandardModel(string farmGuid)
        {
            FarmGuid = farmGuid;
        }

        public FeedPriceStandardModel Clone()
        {
            return (FeedPriceStandardModel)MemberwiseClone();
        }
    }
}
