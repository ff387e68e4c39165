/*
 * Carries a breeding supplier as a Guid string and a display name.
 */
namespace PoutrySharedViewModels.Dto
{
    public class BreedingSupplierDto
    {
        public string Guid { get; set; }
        public string BreedingSupplierName { get; set; }
    }
}
