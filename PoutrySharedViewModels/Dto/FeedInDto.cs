/*
 * Transfer shape for one delivery of feed into a farm house. It names the feed by Guid and code,
 * with lot number, transporter, total weight and note.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class FeedInDto
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string FeedGuid { get; set; }
        public string FeedCode { get; set; }
        public string LotNumber { get; set; }
        public string Transporter { get; set; }
        public double TotalWeight { get; set; }
        public string Note { get; set; }
    }
}
