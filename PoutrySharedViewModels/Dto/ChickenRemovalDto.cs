/*
 * Transfer shape for one removal record of a house. It keeps separate dead and removed counts, a
 * removal method id, and the handling moment as a date plus a TimeSpan.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class ChickenRemovalDto
    {
        public string Guid { get; set; }
        public string HouseGuid { get; set; }
        public DateTime TransactionDate { get; set; }
        public int NoOfDead { get; set; }
        public int NoOfRemoval { get; set; }
        public int RemovalMethodId { get; set; }
        public DateTime HandleDate { get; set; }
        /// <summary>
        /// Kept apart from HandleDate.
        /// </summary>
        public TimeSpan HandleTime { get; set; }
        public string HandlingBy { get; set; }
        public string Note { get; set; }
    }
}
