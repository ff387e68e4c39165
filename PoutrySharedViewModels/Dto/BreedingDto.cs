/*
 * Carries a breeding record as a Guid string and a display name.
 */
namespace PoutrySharedViewModels.Dto
{
    public class BreedingDto
    {
        public string Guid { get; set; }
        public string BreedingName { get; set; }
    }
}
