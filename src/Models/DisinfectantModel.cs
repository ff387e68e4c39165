/*
 * Holds one disinfectant product's name, main ingredient, concentration and company. Clone returns
 * a shallow copy of all five properties.
 */
namespace PoutryApps.Models
{
    public class DisinfectantModel
    {
        public string Guid { get; set; }
        public string DisinfectantName { get; set; }
        public string MainIngredient { get; set; }
        public string Concentration { get; set; }
        public string Company { get; set; }

        /// <summary>
        /// MemberwiseClone copies each string reference, and strings cannot change, so editing the
        /// copy leaves this object as it was.
        /// </summary>
        public DisinfectantModel Clone()
        {
            return (DisinfectantModel)MemberwiseClone();
        }
    }
}
