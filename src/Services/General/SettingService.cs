/*
 * Keeps session values such as the signed-in user, tokens, farm and language in an in-memory
 * dictionary keyed by property name. Every typed property reads and writes through GetItem and
 * AddItem. All dictionary access is locked, so background loads and the UI thread can share the
 * store. Nothing is persisted, so values last only as long as this instance. ClearSetting wipes
 * the session but keeps the token pair and the language.
 */
using System;
using System.Collections.Generic;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Keeps the session values and cached items for the life of the app.
    /// </summary>
    public class SettingService : ISettingService
    {
        #region Fields
        /// <summary>
        /// Keys are the property names taken through nameof, so renaming a property changes its
        /// key.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        #endregion

        #region Properties
        public string UserNameSetting { get => GetItem<string>(nameof(UserNameSetting)); set => AddItem(nameof(UserNameSetting), value); }
        public string UserRoleSetting { get => GetItem<string>(nameof(UserRoleSetting)); set => AddItem(nameof(UserRoleSetting), value); }
        public string UserGuidSetting { get => GetItem<string>(nameof(UserGuidSetting)); set => AddItem(nameof(UserGuidSetting), value); }
        public string UserTokkenSetting { get => GetItem<string>(nameof(UserTokkenSetting)); set => AddItem(nameof(UserTokkenSetting), value); }
        public string UserRefreshTokkenSetting { get => GetItem<string>(nameof(UserRefreshTokkenSetting)); set => AddItem(nameof(UserRefreshTokkenSetting), value); }
        public DateTime TokenExpiryTimeSetting { get => GetItem<DateTime>(nameof(TokenExpiryTimeSetting)); set => AddItem(nameof(TokenExpiryTimeSetting), value); }
        public string FarmGuidSetting { get => GetItem<string>(nameof(FarmGuidSetting)); set => AddItem(nameof(FarmGuidSetting), value); }
        public string FarmNameSetting { get => GetItem<string>(nameof(FarmNameSetting)); set => AddItem(nameof(FarmNameSetting), value); }
        public string FarmManagerSetting { get => GetItem<string>(nameof(FarmManagerSetting)); set => AddItem(nameof(FarmManagerSetting), value); }
        public string LanguageSetting { get => GetItem<string>(nameof(LanguageSetting)); set => AddItem(nameof(LanguageSetting), value); }
        #endregion

        #region Methods
        public void AddItem<T>(string key, T value)
        {
            lock (_values)
            {
                // Overwrites any value already stored under the key.
                _values[key] = value;
            }
        }

        public T GetItem<T>(string key)
        {
            lock (_values)
            {
                // A missing key, or a value of another type, gives default(T): null for strings
                // and DateTime.MinValue for TokenExpiryTimeSetting.
                return _values.TryGetValue(key, out var value) && value is T item ? item : default(T);
            }
        }

        public void DeleteItem(string key)
        {
            lock (_values)
            {
                // Removing a key that is not present does nothing.
                _values.Remove(key);
            }
        }

        /// <summary>
        /// The token pair and the language survive, so fingerprint login stays possible after a
        /// logout.
        /// </summary>
        public void ClearSetting()
        {
            // These three values are read before clearing and written back afterwards, each
            // through its own locked property call.
            var token = UserTokkenSetting;
            var refreshToken = UserRefreshTokkenSetting;
            var language = LanguageSetting;
            lock (_values)
            {
                _values.Clear();
            }
            UserTokkenSetting = token;
            UserRefreshTokkenSetting = refreshToken;
            LanguageSetting = language;
        }

        public bool IsLogin()
        {
            // Logged in means a user Guid is set. ClearSetting removes it, so a cleared session
            // reports false even though the tokens remain.
            return !string.IsNullOrEmpty(UserGuidSetting);
        }
        #endregion
    }
}
