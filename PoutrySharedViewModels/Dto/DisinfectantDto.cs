/*
 * Carries one disinfectant of a farm: its name, main ingredient and company, with the
 * concentration kept as free text.
 */
namespace PoutrySharedViewModels.Dto
{
    public class DisinfectantDto
    {
        public string Guid { get; set; }
        public string PoutryFarmGuid { get; set; }
        public string DisinfectantName { get; set; }
        public string MainIngredient { get; set; }
        public string Concentration { get; set; }
        public string Company { get; set; }
    }
}
