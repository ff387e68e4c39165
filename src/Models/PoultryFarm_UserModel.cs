/*
 * Holds the Guid, name and code of a farm linked to a user.
 */
namespace PoutryApps.Models
{
    public class PoultryFarm_UserModel
    {
        public string FarmGuid { get; set; }
        public string FarmName { get; set; }
        public string FarmCode { get; set; }
    }
}
