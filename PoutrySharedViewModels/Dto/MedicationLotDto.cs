/*
 * Carries one medication lot of a farm, pointing at its medication by Guid and name, with an
 * IsFinished flag.
 */
namespace PoutrySharedViewModels.Dto
{
    public class MedicationLotDto
    {
        public string Guid { get; set; }
        public string FarmGuid { get; set; }
        public string LotNumber { get; set; }
        public string MedicationGuid { get; set; }
        public string MedicationName { get; set; }
        public bool IsFinished { get; set; }
    }
}
