/*
 * Pairs a numeric Id with a text Description for an employee gender.
 */
namespace PoutryApps.Models
{
    public class EmployeeGenderModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
