using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Text;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    /// <summary>
    /// This view model connects the data with the ui.
    /// </summary>
    public class CleanWaterLineBaseViewModel : PoutryAppViewModel, IModelValidation
    {
        /// <summary>
        /// The clean water line service.
        /// </summary>
        protected readonly ICleanWaterLineService _cleanWaterLineService;
        
        /// <summary>
        /// The clean water line model.
        /// </summary>
        private CleanWaterLineModel _cleanWaterLineModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="CleanWaterLineBaseViewModel"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public CleanWaterLineBaseViewModel(Page page) : base(page)
        {
            // Used by derived view models for create calls.
            this._cleanWaterLineService = AppContainer.Resolve<ICleanWaterLineService>();
            // A fresh empty model, so the property wrappers below never touch a null model.
            this.CleanWaterLineModel = new CleanWaterLineModel();

            // Only the create path loads farm houses; the edit constructor relies on the HouseGuid
            // already in the given model.
            Task.Run(async () =>
            {
                await LoadFarmHouseAsync();
            });
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CleanWaterLineBaseViewModel" /> class.
        /// </summary>
        /// <param name="page">The page.</param>
        /// <param name="cleanWaterLineModel">The CleanWaterLine model.</param>
        /// <param name="iterator">The iterator.</param>
        public CleanWaterLineBaseViewModel(Page page, CleanWaterLineModel cleanWaterLineModel, int iterator) : base(page, iterator)
        {
            // The edit path takes the given model, already cloned by the list, and the Iterator
            // passed to the base.
            this._cleanWaterLineService = AppContainer.Resolve<ICleanWaterLineService>();
            this.CleanWaterLineModel = cleanWaterLineModel;
        }

        #region properties

        /// <summary>
        /// Gets or sets the CleanWaterLine model.
        /// </summary>
        public CleanWaterLineModel CleanWaterLineModel
        {
            // The setter raises no change event. Replacing the model, as in ClearForm, does not
            // refresh the bound fields unless they are set again.
            get => _cleanWaterLineModel;
            set => _cleanWaterLineModel = value;
        }
        
        /// <summary>
        /// Gets or sets the unique identifier.
        /// </summary>
        /// <value>
        /// The unique identifier.
        /// </value>
        public string Guid
        {
            // These wrappers read and write the current model, so they must not run while
            // CleanWaterLineModel is null.
            get => this.CleanWaterLineModel.Guid;
            set
            {
                this.CleanWaterLineModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }

        /// <summary>
        /// Gets or sets the house unique identifier.
        /// </summary>
        /// <value>
        /// The house unique identifier.
        /// </value>
        public override string HouseGuid
        {
            // HouseGuid lives on the model, so whatever sets this property marks the house the
            // saved record belongs to.
            get => this.CleanWaterLineModel.HouseGuid;
            set
            {
                this.CleanWaterLineModel.HouseGuid = value;
                OnPropertyChanged(nameof(HouseGuid));
            }
        }

        /// <summary>
        /// Gets or sets the event date.
        /// </summary>
        public DateTime EventDate
        {
            get => this.CleanWaterLineModel.EventDate;
            set
            {
                this.CleanWaterLineModel.EventDate = value;
                OnPropertyChanged(nameof(EventDate));
            }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Determines whether [is model valid].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is model valid]; otherwise, <c>false</c>.
        /// </returns>
        public async Task<bool> IsModelValid()
        {
            // Only the house is required. Without one, a save cannot be tied to a house, so the
            // user is told and nothing is sent.
            if (string.IsNullOrEmpty(this.HouseGuid))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_FarmHouseNotSelected"), "Ok");
                return false;
            }

            return true;
        }
        #endregion
    }
}
