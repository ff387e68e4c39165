/*
 * App-side breeding supplier: a Guid string and a name, like BreedingSupplierDto.
 */
namespace PoutryApps.Models
{
    public class BreedingSupplierModel
    {
        public string Guid { get; set; }
        public string BreedingSupplierName { get; set; }
    }
}
