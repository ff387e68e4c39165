/*
 * Pairs a day age with its FCR and average daily growth.
 */
namespace PoutryApps.Models.Reports
{
    public class AverageDailyGrowth_FCRModel
    {
        public int DayOld { get; set; }
        public double FCR { get; set; }
        public double AverageDailyGrowth { get; set; }
    }
}
