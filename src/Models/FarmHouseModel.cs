/*
 * Describes a farm house and its running lot: size, schedule, start and last-out dates, and
 * chicken counts, with computed remaining count and batch state.
 */
using System;

namespace PoutryApps.Models
{
    public class FarmHouseModel
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public double Area { get; set; }
        public double Deep { get; set; }
        public string Schedule { get; set; }
        public int MaxDaysOldSetting { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? LastOutDate { get; set; }
        public int TotalChickenStart { get; set; }
        public int TotalChickenSold { get; set; }
        public int TotalChickenDead { get; set; }
        /// <summary>
        /// For example, a TotalChickenStart of 1000 and a TotalChickenSold of 300 give 700.
        /// </summary>
        public int TotalChickenEnd => TotalChickenStart - TotalChickenSold;
        // Age of the running lot in days; a lot can be closed while one is running (StartDate set).
        public int DaysOld => StartDate.HasValue ? (DateTime.Today - StartDate.Value.Date).Days : 0;
        /// <summary>
        /// Ending a batch is offered only while StartDate has a value.
        /// </summary>
        public bool CanEndBatch => StartDate.HasValue;

        /// <summary>
        /// Shallow copy; the nullable dates and the ints are copied by value.
        /// </summary>
        public FarmHouseModel Clone()
        {
            return (FarmHouseModel)MemberwiseClone();
        }
    }
}
