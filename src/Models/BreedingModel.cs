/*
 * App-side breeding record: a Guid string and a display name, like BreedingDto.
 */
namespace PoutryApps.Models
{
    public class BreedingModel
    {
        public string Guid { get; set; }
        public string BreedingName { get; set; }
    }
}
