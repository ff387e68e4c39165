/*
 * Login screen that signs the user in either with username and password or with a fingerprint or
 * face check followed by a token refresh. The constructor clears stored settings and starts a
 * location permission check in the background. Both successful paths go through OnAuthSuccess,
 * which saves the user, token and farm manager data to settings, applies the chosen language and
 * opens FarmView modally. Failures show a dialog or go to the shared exception handler.
 */
using PoutryApps.Builders;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using PoutryApps.Views.Farm;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using PoutrySharedViewModels.Response;
using PoutryApps.Views;

namespace PoutryApps.ViewModels
{
    public class LoginViewModel : SettingViewModel, IModelValidation
    {
        private IAuthenticationService _authenticationService;
        private IGeolocatorService _geolocatorService;
        private readonly ISettingService _settingsService;

        private string _username;
        private string _password;

        public LoginViewModel(Page page) : base(page)
        {
            _authenticationService = AppContainer.Resolve<IAuthenticationService>();
            _geolocatorService = AppContainer.Resolve<IGeolocatorService>();
            _settingsService = AppContainer.Resolve<ISettingService>();
            // Clears the stored settings every time this view model is constructed, before any
            // login attempt.
            _settingsService.ClearSetting();

            // The permission check is not awaited, so the constructor returns before it finishes.
            Task.Run(async () =>
            {
                await _geolocatorService.CheckPermission();
            });
        }

        #region Command

        public ICommand LoginCommand => new Command(OnLogin);
        public ICommand RegisterCommand => new Command(OnRegister);
        public ICommand FingerprintCommand => new Command(OnFingerprint);

        #endregion

        #region Binding

        public string Username
        {
            get { return _username; }
            set
            {
                _username = value;
                OnPropertyChanged("Username");
            }
        }

        public string Password
        {
            get { return _password; }
            set
            {
                _password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Fingerprint login needs both the access token and the refresh token in settings. An
        /// empty or null value for either one disables it.
        /// </summary>
        public bool CanUseFingerPrint => !string.IsNullOrEmpty(_settingsService.UserRefreshTokkenSetting) && !string.IsNullOrEmpty(_settingsService.UserTokkenSetting);

        #endregion

        #region Method
        /// <summary>
        /// IsBusy is set before the try block, so the finally block always clears it, even after
        /// the early return on success.
        /// </summary>
        private async void OnLogin()
        {
            IsBusy = true;
            try
            {
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    AuthenticationResponse requestResponse = await _authenticationService.Authenticate(Username, Password);
                    // A null response counts as rejected credentials and leads to the failure
                    // dialog. A non-null response skips that dialog through the return.
                    if (requestResponse != null)
                    {
                        OnAuthSuccess(requestResponse);
                        return;
                    }

                    await _dialogService.ShowDialog(_languageService.GetString("str_LoginFail"), _languageService.GetString("str_CouldNotLogin"), "Ok");
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Exchanges the stored token pair for a new one instead of sending credentials. It is
        /// reached only after a successful biometric check.
        /// </summary>
        private async Task RefreshToken()
        {
            IsBusy = true;
            try
            {
                if (_connectionService.IsConnected)
                {
                    AuthenticationResponse requestResponse = await _authenticationService.RefreshToken(_settingsService.UserTokkenSetting, _settingsService.UserRefreshTokkenSetting);
                    if (requestResponse != null)
                    {
                        OnAuthSuccess(requestResponse);
                        return;
                    }

                    await _dialogService.ShowDialog(_languageService.GetString("str_LoginFail"), _languageService.GetString("err_RefreshToken"), "Ok");
                }
            }
            catch (Exception ex)
            {
                await _exceptionHandlerService.HandleException(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }
        /// <summary>
        /// The settings are written before navigation, so FarmView and later pages such as
        /// HouseCleanCreateViewModel read the new user and farm manager values.
        /// </summary>
        private void OnAuthSuccess(AuthenticationResponse requestResponse)
        {
            _settingsService.UserGuidSetting = requestResponse.UserGuid;
            _settingsService.UserNameSetting = requestResponse.Username;
            _settingsService.UserRoleSetting = requestResponse.Role;
            _settingsService.UserTokkenSetting = requestResponse.Token;
            _settingsService.UserRefreshTokkenSetting = requestResponse.RefreshToken;
            _settingsService.TokenExpiryTimeSetting = requestResponse.Expires;
            _settingsService.FarmManagerSetting = requestResponse.FarmManager;

            // Applies the language picked on the login screen, if one is selected. Otherwise the
            // current language stays.
            if (SelectedLanguageKey != null)
            {
                _languageService.ChangeLanguage(SelectedLanguageKey.LangKey);
            }

            // The modal push goes to the main thread because this method can run after awaited
            // service calls.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Page.Navigation.PushModalAsync(new FarmView());
            });
        }

        private async void OnRegister()
        {
            await Page.Navigation.PushModalAsync(new InvitationConfirmationView());
        }

        private async void OnFingerprint()
        {
            // Without stored tokens, the user is told to log in with a password first, and no
            // biometric prompt appears.
            if (!CanUseFingerPrint)
            {
                await _dialogService.ShowDialog("", _languageService.GetString("str_FirstLogin"), "Ok");
                return;
            }

            AuthenticationRequestConfiguration authConf = new AuthenticationRequestConfiguration(_languageService.GetString("str_Login"), _languageService.GetString("str_ScanFingerFace"));
            var authRes = await CrossFingerprint.Current.AuthenticateAsync(authConf);
            // A failed or cancelled scan ends here without any message.
            if (authRes.Authenticated)
            {
                await RefreshToken();
            }
        }

        /// <summary>
        /// Checks only that both fields are non-empty. It shows a dialog and returns false
        /// otherwise, before any network call.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(Username) || string.IsNullOrEmpty(Password))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Invalid"), _languageService.GetString("err_InvalidUsernamePass"), "Ok");
                return false;
            }
            return true;
        }
        #endregion
    }
}
