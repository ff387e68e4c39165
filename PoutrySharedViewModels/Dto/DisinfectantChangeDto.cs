/*
 * Transfer shape for one disinfectant change in a farm house. It names the lot by Guid and number,
 * adds the disinfectant name, and has an IsAtHouseDoor flag.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class DisinfectantChangeDto
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string DisinfectantLotGuid { get; set; }
        public string DisinfectantLotNumber { get; set; }
        public string DisinfectantName { get; set; }
        public bool IsAtHouseDoor { get; set; }
    }
}
