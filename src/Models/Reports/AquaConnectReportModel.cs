/*
 * Carries one culture report's results: density, period, growth, production, survival, feed
 * totals, FCR figures, costs, harvest weight, revenue, investment, production cost and profit.
 */
namespace PoutryApps.Models.Reports
{
    public class AquaConnectReportModel
    {
        public double StockingDensity { get; set; }
        public int CulturePeriod { get; set; }
        public double AverageDailyGrowth { get; set; }
        public double Production { get; set; }
        public double SurvivalRate { get; set; }
        public double TotalOfFeed { get; set; }
        public double FCR { get; set; }
        public double FCRFingerling { get; set; }
        /// <summary>
        /// The money figures here and below use decimal, while TotalWeightOfHarvesting and the
        /// rates and ratios above use double.
        /// </summary>
        public decimal FeedCost { get; set; }
        public decimal PostLarvaeCost { get; set; }
        public double TotalWeightOfHarvesting { get; set; }
        public decimal TotalRevenue { get; set; }
        public decimal TotalInvestment { get; set; }
        public decimal ProductionCost { get; set; }
        public decimal Profit { get; set; }
        public decimal ProfitPerkg { get; set; }
    }
}
