/*
 * Carries one feed with its code, its name and the Guid of its supplier.
 */
namespace PoutrySharedViewModels.Dto
{
    public class FeedDto
    {
        public string Guid { get; set; }
        public string FeedCode { get; set; }
        public string FeedName { get; set; }
        public string FeedSupplierGuid { get; set; }
    }
}
