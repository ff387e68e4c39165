/*
 * One checklist entry: an integer Id, its description and a selection flag.
 */
namespace PoutryApps.Models
{
    public class EnterHouseDisinfectionChecklistModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public bool IsSelected { get; set; }

        public EnterHouseDisinfectionChecklistModel()
        {
        }
    }
}
