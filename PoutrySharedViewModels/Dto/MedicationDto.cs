/*
 * Carries one medication of a farm. Its type is an int id plus text, and an optional vaccine type
 * is an id plus text.
 */
namespace PoutrySharedViewModels.Dto
{
    public class MedicationDto
    {
        public string Guid { get; set; }
        public string PoutryFarmGuid { get; set; }
        public string MedicationName { get; set; }
        public string MainIngredient { get; set; }
        public string Company { get; set; }
        public int MedicationTypeId { get; set; }
        public string TypeOfMedication { get; set; }
        /// <summary>
        /// Nullable, so null when the medication has no vaccine type.
        /// </summary>
        public int? VaccineTypeId { get; set; }
        public string TypeOfVaccine { get; set; }
        public string Dosing { get; set; }
    }
}
