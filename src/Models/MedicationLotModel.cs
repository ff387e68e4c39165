/*
 * Describes one medication lot: its lot number, the medication it belongs to, and an IsFinished
 * flag.
 */
namespace PoutryApps.Models
{
    public class MedicationLotModel
    {
        public string Guid { get; set; }
        public string LotNumber { get; set; }
        public string MedicationGuid { get; set; }
        public string MedicationName { get; set; }
        public bool IsFinished { get; set; }

        /// <summary>
        /// Shallow copy; the fields are strings and a bool, so the copy is independent.
        /// </summary>
        public MedicationLotModel Clone()
        {
            return (MedicationLotModel)MemberwiseClone();
        }
    }
}
