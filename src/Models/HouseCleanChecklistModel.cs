/*
 * Pairs a numeric Id with a text Description for a checklist item.
 */
namespace PoutryApps.Models
{
    public class HouseCleanChecklistModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
