/*
 * Describes one feed product: its code, name, supplier Guid and name, and the IsCDN flag.
 */
namespace PoutryApps.Models
{
    public class FeedModel
    {
        public string Guid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public string FeedSupplierGuid { get; set; }
        public string FeedSuppilerName { get; set; }
        public bool IsCDN { get; set; }

        /// <summary>
        /// Shallow copy; the fields are strings and a bool, so the copy is independent.
        /// </summary>
        public FeedModel Clone()
        {
            return (FeedModel)MemberwiseClone();
        }
    }
}
