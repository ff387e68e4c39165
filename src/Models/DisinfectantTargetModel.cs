/*
 * Pairs a numeric Id with a text Description for a disinfection target.
 */
namespace PoutryApps.Models
{
    public class DisinfectantTargetModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
