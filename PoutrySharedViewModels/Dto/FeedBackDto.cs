/*
 * Carries feedback about feed from one farm house. Advantages, disadvantages, complaints,
 * evaluation and other ideas are free text, plus two int ratings.
 */
namespace PoutrySharedViewModels.Dto
{
    public class FeedBackDto
    {
        public string Guid { get; set; }
        public string FarmHouseGuid { get; set; }
        public string FarmHouseName { get; set; }
        public string AdvantagesOfFeed { get; set; }
        public string DisadvantagesOfFeed { get; set; }
        public string OtherComplaint { get; set; }
        public string EvaluationOfFeed { get; set; }
        public string OrtherIdea { get; set; }
        public int CustomerRating { get; set; }
        public int SaleRating { get; set; }
    }
}
