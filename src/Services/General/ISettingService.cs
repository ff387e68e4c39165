/*
 * Settings contract: get/set string properties for user name, role, GUID, token, refresh token,
 * farm GUID, farm name, farm manager and language, plus a DateTime token expiry, generic
 * AddItem/GetItem by string key, deletion of one key or of all settings, and an IsLogin bool
 * check.
 */
using System;

namespace PoutryApps.Services.General
{
    public interface ISettingService
    {
        string UserNameSetting
        {
            get;
            set;
        }
        string UserRoleSetting
        {
            get;
            set;
        }
        string UserGuidSetting
        {
            get;
            set;
        }
        string UserTokkenSetting
        {
            get;
            set;
        }
        string UserRefreshTokkenSetting
        {
            get;
            set;
        }
        DateTime TokenExpiryTimeSetting
        {
            get;
            set;
        }
        string FarmGuidSetting
        {
            get;
            set;
        }
        string FarmNameSetting
        {
            get;
            set;
        }
        string FarmManagerSetting { get; set; }
        string LanguageSetting { get; set; }
        void AddItem<T>(string key, T value);
        T GetItem<T>(string key);
        void ClearSetting();
        void DeleteItem(string key);
        bool IsLogin();
    }
}
