/*
 * Holds the app's current language and resolves resource strings in it. The constructor loads the
 * saved language and falls back to en-US when none is saved. ChangeLanguage loads another language
 * and then raises LanguageChangedHandler so screens can refresh their text. LoadLanguage sets the
 * resource and UI cultures and writes the choice back to settings, so after any load the setting
 * names a supported language.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PoutryApps.Models;
using PoutrySharedViewModels.Languages;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Reads the strings of SharedResources in the chosen language, English or Vietnamese.
    /// </summary>
    public class LanguageService : ILanguageService
    {
        #region Fields
        private readonly ISettingService _settingService;
        #endregion

        #region Constructor
        public LanguageService(ISettingService settingService)
        {
            _settingService = settingService;
            // Property initializers run before this body, so SupportedLanguages is already filled
            // when LoadLanguage searches it.
            LoadLanguage(_settingService.LanguageSetting ?? "en-US");
        }
        #endregion

        #region Properties
        public LanguageModel CurrentLanguage { get; private set; }

        public List<LanguageModel> SupportedLanguages { get; } = new List<LanguageModel>
        {
            new LanguageModel { LangKey = "en-US", LangName = "English" },
            new LanguageModel { LangKey = "vi-VN", LangName = "Tiếng Việt" }
        };
        #endregion

        #region Events
        public event EventHandler<EventArgs> LanguageChangedHandler;
        #endregion

        #region Methods
        /// <summary>
        /// An unknown key comes back as itself.
        /// </summary>
        public string GetString(string key)
        {
            return SharedResources.ResourceManager.GetString(key, SharedResources.Culture) ?? key;
        }

        /// <summary>
        /// Called with no argument, this loads Vietnamese.
        /// </summary>
        public void ChangeLanguage(string langKey = "vi-VN")
        {
            LoadLanguage(langKey);
            // The event fires after the cultures are switched, so handlers that call GetString get
            // the new language.
            LanguageChangedHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only the UI culture changes; numbers and dates keep the invariant formats the server uses.
        /// </summary>
        public void LoadLanguage(string langKey)
        {
            // An unknown key, such as fr-FR, falls back to the first entry, English.
            CurrentLanguage = SupportedLanguages.FirstOrDefault(l => l.LangKey == langKey) ?? SupportedLanguages[0];
            var culture = new CultureInfo(CurrentLanguage.LangKey);
            SharedResources.Culture = culture;
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            // Writing back makes the stored setting the language actually loaded, not the key that
            // was requested.
            _settingService.LanguageSetting = CurrentLanguage.LangKey;
        }
        #endregion
    }
}
