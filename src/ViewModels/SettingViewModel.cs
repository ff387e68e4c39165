/*
 * Lists the supported languages with the current one preselected. Saving applies the chosen
 * language and returns to the main page.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.General;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class SettingViewModel : BaseViewModel
    {
        #region Fields
        private readonly ISettingService _settingService;
        private List<LanguageModel> _languageList;
        private LanguageModel _selectedLanguageKey;
        #endregion

        #region Constructors
        public SettingViewModel(Page page) : base(page)
        {
            _settingService = AppContainer.Resolve<ISettingService>();
            LanguageList = _languageService.SupportedLanguages;
            SelectedLanguageKey = _languageService.CurrentLanguage;
        }
        #endregion

        #region Properties
        public List<LanguageModel> LanguageList { get => _languageList; set { _languageList = value; OnPropertyChanged(nameof(LanguageList)); } }

        public LanguageModel SelectedLanguageKey { get => _selectedLanguageKey; set { _selectedLanguageKey = value; OnPropertyChanged(nameof(SelectedLanguageKey)); } }
        #endregion

        #region Commands
        public ICommand SaveCommand => new Command(OnSave);
        #endregion

        #region Private methods
        async void OnSave()
        {
            if (SelectedLanguageKey == null)
            {
                // With no language picked, only a failure dialog is shown and nothing changes.
                await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), _languageService.GetString("str_LanguageNotSelected"), "Ok");
            }
            else
            {
                // The language is changed before navigating, so the main page that is navigated to
                // comes after the change.
                _languageService.ChangeLanguage(SelectedLanguageKey.LangKey);

                // The navigation is queued on the UI thread, because changing the shown page has
                // to run there.
                Device.BeginInvokeOnMainThread(() =>
                {
                    _navigationService.NavigateToMain();
                });
            }
        }
        #endregion
    }


}
