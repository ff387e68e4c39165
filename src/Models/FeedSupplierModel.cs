/*
 * Pairs a feed supplier's Guid with its name.
 */
namespace PoutryApps.Models
{
    public class FeedSupplierModel
    {
        public string Guid { get; set; }
        public string FeedSupplierName { get; set; }
    }
}
