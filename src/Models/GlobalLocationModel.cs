/*
 * Pairs a location code with its display name.
 */
namespace PoutryApps.Models
{
    public class GlobalLocationModel
    {
        public string LocationCode { get; set; }
        public string LocationName { get; set; }
    }
}
