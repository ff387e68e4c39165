/*
 * Transfer shape for one disinfectant use in a farm house. It names the lot and the target, the
 * target by int id and name. Method, dosing, equipment, responsible person and note are free text.
 */
using System;

namespace PoutrySharedViewModels.Dto
{
    public class DisinfectantUseDto
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public DateTime EventDate { get; set; }
        public string DisinfectantLotGuid { get; set; }
        public string DisinfectantLotNumber { get; set; }
        public string DisinfectantName { get; set; }
        /// <summary>
        /// The target is keyed by this int id, and DisinfectionTagerName is only its display text.
        /// </summary>
        public int DisinfectionTagertId { get; set; }
        public string DisinfectionTagerName { get; set; }
        public string DisinfectantUseMethod { get; set; }
        public string Dosing { get; set; }
        public string Equipment { get; set; }
        public string ResponsiblePerson { get; set; }
        public string Note { get; set; }
    }
}
