/*
 * Records feed taken out for a house: the date, the feed code and name, the total weight and a
 * note.
 */
using System;

namespace PoutryApps.Models
{
    public class FeedOutModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string FeedGuid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public double TotalWeight { get; set; }
        public string Note { get; set; }

        /// <summary>
        /// EventDate defaults to the local current date and time.
        /// </summary>
        public FeedOutModel()
        {
            EventDate = DateTime.Now;
        }

        /// <summary>
        /// Runs the parameterless constructor first, so EventDate is also set.
        /// </summary>
        public FeedOutModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public FeedOutModel Clone()
        {
            return (FeedOutModel)MemberwiseClone();
        }
    }
}
