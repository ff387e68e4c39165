/*
 * House data with its schedule and current state: a maximum age setting, nullable start and
 * last-out dates, and totals of chickens started, sold and dead.
 */
using System;

namespace PoutrySharedViewModels.Respone
{
    public class FarmHouseResponse
    {
        public string HouseGuid { get; set; }
        public string HouseName { get; set; }
        public double Area { get; set; }
        public double Deep { get; set; }
        public string Schedule { get; set; }
        public int MaxDaysOldSetting { get; set; }
        /// <summary>
        /// Null when no start date is set.
        /// </summary>
        public DateTime? StartDate { get; set; }
        public DateTime? LastOutDate { get; set; }
        public int TotalChickenStart { get; set; }
        public int TotalChickenSold { get; set; }
        public int TotalChickenDead { get; set; }
    }
}
