/*
 * Records feed delivered into a house: the date, the feed with its code, the lot number, the
 * transporter, the total weight and a note.
 */
using System;

namespace PoutryApps.Models
{
    public class FeedInModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string FeedGuid { get; set; }
        public string FeedCode { get; set; }
        public string LotNumber { get; set; }
        public string Transporter { get; set; }
        public double TotalWeight { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// EventDate defaults to the local current date and time.
        /// </summary>
        public FeedInModel()
        {
            EventDate = DateTime.Now;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so EventDate is set before HouseGuid.
        /// </summary>
        public FeedInModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public FeedInModel Clone()
        {
            return (FeedInModel)MemberwiseClone();
        }
    }
}
