/*
 * Holds a house's daily removals and feed intake with two Xamarin.Forms colours for display.
 */
using Xamarin.Forms;

namespace PoutryApps.Models.Reports
{
    public class DailyReportModel
    {
        public string HouseGuid { get; set; }
        public string farmHouses { get; set; }
        public double ChickenRemovals { get; set; }
        public double ChickenFeedInTakes { get; set; }
        public Color SetColor { get; set; }
        public Color SetColorLable { get; set; }
    }
}
