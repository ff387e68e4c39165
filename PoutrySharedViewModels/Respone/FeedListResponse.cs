/*
 * One feed in a list, with its supplier as both a name and a Guid, and a nullable IsCDN flag.
 */
namespace PoutrySharedViewModels.Respone
{
    public class FeedListResponse
    {
        public string Guid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public string FeedSupplier { get; set; }
        public string FeedSupplierGuid { get; set; }
        public bool? IsCDN { get; set; }
    }
}
