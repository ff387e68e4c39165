/*
 * App-side removal record with a computed total and the same constructor and Clone pattern as the
 * other models.
 */
using System;

namespace PoutryApps.Models
{
    public class ChickenRemovalModel
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime TransactionDate { get; set; }
        public int NoOfDead { get; set; }
        public int NoOfRemoval { get; set; }
        public int RemovalMethodId { get; set; }
        /// <summary>
        /// Named HandlingDate and HandlingTime here, but HandleDate and HandleTime in
        /// ChickenRemovalDto.
        /// </summary>
        public DateTime HandlingDate { get; set; }
        public TimeSpan HandlingTime { get; set; }
        public string HandlingBy { get; set; }
        public string Note { get; set; }
        /// <summary>
        /// Computed on each read: 3 dead and 2 removed give 5.
        /// </summary>
        public int TotalDeadRemoval => NoOfDead + NoOfRemoval;

        public ChickenRemovalModel()
        {
            TransactionDate = DateTime.Now;
            // Both dates start at creation time, each from its own DateTime.Now call.
            HandlingDate = DateTime.Now;
        }

        public ChickenRemovalModel(string houseGuid) : this()
        {
            HouseGuid = houseGuid;
        }

        public ChickenRemovalModel Clone()
        {
            return (ChickenRemovalModel)MemberwiseClone();
        }
    }
}
