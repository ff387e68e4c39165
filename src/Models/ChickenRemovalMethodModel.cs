/*
 * An int id with a description, naming one removal method choice.
 */
namespace PoutryApps.Models
{
    public class ChickenRemovalMethodModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
