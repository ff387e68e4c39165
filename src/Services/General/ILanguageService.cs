/*
 * Language contract: string lookup by key, current and supported LanguageModel values, switching
 * or loading by key, and a change event.
 */
using PoutryApps.Models;
using System;
using System.Collections.Generic;

namespace PoutryApps.Services.General
{
    public interface ILanguageService
    {
        string GetString(string key);
        LanguageModel CurrentLanguage { get; }
        /// <summary>
        /// langKey defaults to "vi-VN", so ChangeLanguage() with no argument uses that key.
        /// </summary>
        void ChangeLanguage(string langKey = "vi-VN");
        List<LanguageModel> SupportedLanguages { get; }
        event EventHandler<EventArgs> LanguageChangedHandler;
        void LoadLanguage(string langKey);
    }
}
