/*
 * Holds the shared state and validation used when creating and editing feed feedback for a farm
 * house. Every bound property reads and writes straight through to the _feedBack model, so the
 * model is the single store that derived view models send to the service as is. Both constructors
 * start LoadFarmHouseAsync on a background task. The second constructor also takes an existing
 * model and its list index for editing.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.FeedBack
{
    public class FeedBackBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        protected readonly IFeedBackService _feedBackService;
        /// <summary>
        /// Protected and not readonly so the create view model can swap in a fresh model after
        /// saving.
        /// </summary>
        protected FeedBackModel _feedBack;

        public FeedBackBaseViewModel(Page page) : base(page)
        {
            _feedBackService = AppContainer.Resolve<IFeedBackService>();
            _feedBack = new FeedBackModel();

            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
            });
        }
        public FeedBackBaseViewModel(Page page, FeedBackModel feedBackModel, int iterator) : base(page, iterator)
        {
            _feedBackService = AppContainer.Resolve<IFeedBackService>();
            _feedBack = feedBackModel;
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Overrides the base house selection so that the chosen house is stored on the model
        /// itself.
        /// </summary>
        public override string HouseGuid
        {
            get { return _feedBack.FarmHouseGuid; }
            set { _feedBack.FarmHouseGuid = value; OnPropertyChanged("HouseGuid"); }
        }

        public string AdvantagesOfFeed
        {
            get { return _feedBack.AdvantagesOfFeed; }
            set { _feedBack.AdvantagesOfFeed = value; OnPropertyChanged("AdvantagesOfFeed"); }
        }

        public string DisadvantagesOfFeed
        {
            get { return _feedBack.DisadvantagesOfFeed; }
            set { _feedBack.DisadvantagesOfFeed = value; OnPropertyChanged("DisadvantagesOfFeed"); }
        }

        public string OtherComplaint
        {
            get { return _feedBack.OtherComplaint; }
            set { _feedBack.OtherComplaint = value; OnPropertyChanged("OtherComplaint"); }
        }

        public int CustomerRating
        {
            get { return _feedBack.CustomerRating; }
            set { _feedBack.CustomerRating = value; OnPropertyChanged("CustomerRating"); }
        }

        public string EvaluationOfFeed
        {
            get { return _feedBack.EvaluationOfFeed; }
            set { _feedBack.EvaluationOfFeed = value; OnPropertyChanged("EvaluationOfFeed"); }
        }

        public string OrtherIdea
        {
            get { return _feedBack.OrtherIdea; }
            set { _feedBack.OrtherIdea = value; OnPropertyChanged("OrtherIdea"); }
        }

        public int SaleRating
        {
            get { return _feedBack.SaleRating; }
            set { _feedBack.SaleRating = value; OnPropertyChanged("SaleRating"); }
        }

        /// <summary>
        /// Runs two checks in order. First, at least one of the five text fields must hold
        /// non-whitespace text; then none may exceed 500 characters, with null counted as length 0.
        /// Ratings are not checked. Each failure shows a dialog and returns false. Example: with
        /// only OrtherIdea filled, at 501 characters, the first check passes and the second fails.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrWhiteSpace(AdvantagesOfFeed) && string.IsNullOrWhiteSpace(DisadvantagesOfFeed) && string.IsNullOrWhiteSpace(OtherComplaint) && string.IsNullOrWhiteSpace(EvaluationOfFeed) && string.IsNullOrWhiteSpace(OrtherIdea))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_EnterInformationRequired"), "Ok");
                return false;
            }

            if ((AdvantagesOfFeed?.Length ?? 0) > 500 || (DisadvantagesOfFeed?.Length ?? 0) > 500 || (OtherComplaint?.Length ?? 0) > 500 || (EvaluationOfFeed?.Length ?? 0) > 500 || (OrtherIdea?.Length ?? 0) > 500)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_EnterTooMuchInformation"), "Ok");
                return false;
            }

            return true;
        }
    }
}
