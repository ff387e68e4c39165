/*
 * Pairs a numeric Id with a text Description for a use method.
 */
namespace PoutryApps.Models
{
    public class MedicationUseMethodModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
