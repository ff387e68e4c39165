/*
 * App-side disinfectant lot, like DisinfectantLotDto without FarmGuid. It has no constructor, so
 * IsFinished starts false, and Clone gives an independent copy since every property is a string or
 * a bool.
 */
namespace PoutryApps.Models
{
    public class DisinfectantLotModel
    {
        public string Guid { get; set; }
        public string LotNumber { get; set; }
        public string DisinfectantGuid { get; set; }
        public string DisinfectantName { get; set; }
        public bool IsFinished { get; set; }

        public DisinfectantLotModel Clone()
        {
            return (DisinfectantLotModel)MemberwiseClone();
        }
    }
}
