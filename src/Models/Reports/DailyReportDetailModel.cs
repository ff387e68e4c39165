/*
 * Holds one house's daily report line: arrival date and age, daily and total removals, five weekly
 * weights with matching EvbenexNorm values, and the feed rate.
 */
using System;

namespace PoutryApps.Models.Reports
{
    public class DailyReportDetailModel
    {
        public string HouseName { get; set; }
        public double DateOldChicken { get; set; }
        /// <summary>
        /// ArrivalDate is nullable, unlike AgeDays, so a house with no arrival can keep null here.
        /// </summary>
        public DateTime? ArrivalDate { get; set; }
        public int AgeDays { get; set; }
        public double ChickenRemovelsByDay { get; set; }
        public double TotalChickenRemovels { get; set; }
        public double Bw1stWeek { get; set; }
        public double Bw2stWeek { get; set; }
        public double Bw3stWeek { get; set; }
        public double Bw4stWeek { get; set; }
        public double Bw5stWeek { get; set; }
        /// <summary>
        /// Five numbered EvbenexNorm values sit beside the five weekly Bw fields above.
        /// </summary>
        public double EvbenexNorm1 { get; set; }
        public double EvbenexNorm2 { get; set; }
        public double EvbenexNorm3 { get; set; }
        public double EvbenexNorm4 { get; set; }
        public double EvbenexNorm5 { get; set; }
        public int EvbenexNormFeedInTake { get; set; }
        public double FeedRateByDay { get; set; }
    }
}
