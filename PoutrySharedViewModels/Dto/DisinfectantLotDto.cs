/*
 * Carries one disinfectant lot of a farm, pointing at its disinfectant by Guid and name, with an
 * IsFinished flag.
 */
namespace PoutrySharedViewModels.Dto
{
    public class DisinfectantLotDto
    {
        public string Guid { get; set; }
        public string FarmGuid { get; set; }
        public string LotNumber { get; set; }
        public string DisinfectantGuid { get; set; }
        public string DisinfectantName { get; set; }
        public bool IsFinished { get; set; }
    }
}
