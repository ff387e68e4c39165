/*
 * Backs a change-password page. The user types the current, new and confirming passwords into
 * bindable properties, and the submit command validates them and sends the old and new values to
 * the user service with the stored user GUID. On success it shows a dialog and clears the fields.
 * Validation failures appear as dialogs, exceptions go to the exception handler, and IsBusy is
 * reset whatever the outcome.
 */
using PoutryApps.Builders;
using PoutryApps.Services.Data;
using PoutryApps.Services.General;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class ChangePasswordViewModel : BaseViewModel, IModelValidation
    {
        private string _oldPassword;
        private string _newPassword;
        private string _confirmPassword;
        readonly IUserService _userService;
        readonly ISettingService _settingsService;

        public ChangePasswordViewModel(Page page) : base(page)
        {
            _userService = AppContainer.Resolve<IUserService>();
            _settingsService = AppContainer.Resolve<ISettingService>();

            Username = _settingsService.UserNameSetting;
            Title = _languageService.GetString("str_ChangePassword");
            ImageUrl = "user.png";
        }

        /// <summary>
        /// Expression-bodied, so every read of SubmitCommand builds a new Command wrapping
        /// OnChangePassword.
        /// </summary>
        public ICommand SubmitCommand => new Command(OnChangePassword);
        public string ImageUrl { get; set; }
        public string Username { get; set; }

        public string OldPassword
        {
            get { return _oldPassword; }
            set
            {
                _oldPassword = value;
                OnPropertyChanged("OldPassword");
            }
        }

        public string NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                OnPropertyChanged("NewPassword");
            }
        }

        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                _confirmPassword = value;
                OnPropertyChanged("ConfirmPassword");
            }
        }

        /// <summary>
        /// Being async void, nothing can observe its exceptions, so they are caught here and passed
        /// to the exception handler.
        /// </summary>
        public async void OnChangePassword()
        {
            try
            {
                // Validation runs before the connection check, so its dialogs still appear
                // offline; when disconnected nothing is sent and this method shows no message.
                if (await IsModelValid() && _connectionService.IsConnected)
                {
                    IsBusy = true;
                    var result = await _userService.ChangePassword(_settingsService.UserGuidSetting, OldPassword, NewPassword);
                    // A false result shows no dialog from this method and keeps the typed values.
                    if (result.Result)
                    {
                        await _dialogService.ShowDialog(_languageService.GetString("str_Successfully"), _languageService.GetString("str_ChangePasswordSucc"), "Ok");
                        Clear();
                    }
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
        /// Checks run in order and stop at the first failure, so only one dialog appears; e.g. new
        /// "abc" with confirm "abd" passes both required checks and fails the match.
        /// </summary>
        public async Task<bool> IsModelValid()
        {
            if (string.IsNullOrEmpty(OldPassword))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Invalid"), _languageService.GetString("err_PasswordRequired"), "Ok");
                return false;
            }
            if (string.IsNullOrEmpty(NewPassword))
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Invalid"), _languageService.GetString("err_NewPasswordRequired"), "Ok");
                return false;
            }

            // Plain string equality is ordinal and case-sensitive, so "Pass" and "pass" do not
            // match.
            if (ConfirmPassword != NewPassword)
            {
                await _dialogService.ShowDialog(_languageService.GetString("str_Invalid"), _languageService.GetString("err_WrongConfirmPass"), "Ok");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Goes through the properties rather than the fields so PropertyChanged fires and bound
        /// entries empty too.
        /// </summary>
        public void Clear()
        {
            OldPassword = string.Empty;
            NewPassword = string.Empty;
            ConfirmPassword = string.Empty;
        }
    }
}
