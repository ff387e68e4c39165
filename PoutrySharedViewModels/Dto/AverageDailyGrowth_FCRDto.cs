/*
 * Carries one chicken age in days with its FCR and average daily growth.
 */
namespace PoutrySharedViewModels.Dto
{
    public class AverageDailyGrowth_FCRDto
    {
        public int DayOld { get; set; }
        public double FCR { get; set; }
        public double AverageDailyGrowth { get; set; }
    }
}
