/*
 * Pairs a slaughter house's Guid with its name.
 */
namespace PoutryApps.Models
{
    public class SlaughterHouseModel
    {
        public string Guid { get; set; }
        public string SlaughterHouseName { get; set; }
    }
}
