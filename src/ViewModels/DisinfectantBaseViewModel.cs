/*
 * Wraps one DisinfectantModel for data binding: each string property reads and writes straight
 * through to the wrapped model and raises a change notification under its own name. Both
 * constructors resolve the disinfectant service from the container. Derived create and detail view
 * models use that service and call IsModelValid before any save.
 */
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
    public class DisinfectantBaseViewModel : BaseViewModel, IModelValidation
    {
        protected readonly IDisinfectantService _disinfectantService;

        /// <summary>
        /// Backing model that every bound property delegates to. It must be non-null before any of
        /// those properties is read or written, and both constructors assign it.
        /// </summary>
        private DisinfectantModel _disinfectantModel;

        public DisinfectantBaseViewModel(Page page) : base(page)
        {
            _disinfectantService = AppContainer.Resolve<IDisinfectantService>();

            // A blank model serves the new-record case, so the property wrappers below have a
            // target from the start.
            DisinfectantModel = new DisinfectantModel();

        }

        /// <summary>
        /// Edit-mode constructor: wraps an existing model and passes the page and iterator to the
        /// base view model unchanged.
        /// </summary>
        public DisinfectantBaseViewModel(Page page, DisinfectantModel disinfectantModel, int iterator) : base(page, iterator)
        {
            _disinfectantService = AppContainer.Resolve<IDisinfectantService>();
            DisinfectantModel = disinfectantModel;
        }

        public DisinfectantModel DisinfectantModel
        {
            get { return _disinfectantModel; }
            // Replacing the model raises no change notification here. Bound views keep their old
            // values until the individual properties are set again, which is why ClearForm in the
            // create view model resets each one.
            set
            {
                _disinfectantModel = value;
            }
        }

        public string Guid
        {
            get { return DisinfectantModel.Guid; }
            set
            {
                DisinfectantModel.Guid = value;
                OnPropertyChanged(nameof(Guid));
            }
        }


        public string DisinfectantName
        {
            get { return DisinfectantModel.DisinfectantName; }
            set
            {
                DisinfectantModel.DisinfectantName = value;
                OnPropertyChanged(nameof(DisinfectantName));
            }
        }

        public string MainIngredient
        {
            get { return DisinfectantModel.MainIngredient; }
            set
            {
                DisinfectantModel.MainIngredient = value;
                OnPropertyChanged(nameof(MainIngredient));
            }
        }

        public string Concentration
        {
            get { return DisinfectantModel.Concentration; }
            set
            {
                DisinfectantModel.Concentration = value;
                OnPropertyChanged(nameof(Concentration));
            }
        }

        public string Company
        {
            get { return DisinfectantModel.Company; }
            set
            {
                DisinfectantModel.Company = value;
                OnPropertyChanged(nameof(Company));
            }
        }

        /// <summary>
        /// Checks the required fields in order and stops at the first failure, awaiting a localized
        /// dialog before returning false. For example, an empty name shows the name message and
        /// MainIngredient is never checked. Concentration and Company are not checked.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            // IsNullOrEmpty treats the null name of a fresh model the same as an empty string.
            if (string.IsNullOrEmpty(DisinfectantName))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_DisinfectantNameEmpty"),
                                                "Ok");

                return false;
            }

            if (string.IsNullOrEmpty(MainIngredient))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"),
                                                _languageService.GetString("str_DisinfectantIngredientEmpty"),
                                                "Ok");

                return false;
            }

            return true;
        }

    }
}
