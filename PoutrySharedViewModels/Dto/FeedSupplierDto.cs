/*
 * Carries one feed supplier as a Guid string and a name.
 */
namespace PoutrySharedViewModels.Dto
{
    public class FeedSupplierDto
    {
        public string Guid { get; set; }
        public string FeedSupplierName { get; set; }
    }
}
