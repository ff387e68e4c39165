/*
 * Lets a user enter an invitation code and pick a language before registering. Confirm switches
 * the app language, redeems the code through the registration service, then opens the registration
 * page modally with the same code; Cancel goes back to login.
 */
using PoutryApps.Builders;
using PoutryApps.Models;
using PoutryApps.Services.Data;
using PoutryApps.Views;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace PoutryApps.ViewModels.Register
{
    public class InvitationConfirmationViewModel : BaseViewModel
    {
        private readonly IRegistrationService _registrationService;
        private string invitationCode;
        private List<LanguageModel> _languageList;
        private LanguageModel _selectedLanguageKey;
        public InvitationConfirmationViewModel(Page page) : base(page)
        {
            _registrationService = AppContainer.Resolve<IRegistrationService>();
            // The picker is filled from the supported languages and preselects the current one, so
            // confirming without touching it passes the current language back to ChangeLanguage.
            LanguageList = _languageService.SupportedLanguages;
            SelectedLanguageKey = _languageService.CurrentLanguage;
        }

        public string InvitationCode
        {
            get => invitationCode;
            set
            {
                invitationCode = value;
                OnPropertyChanged(nameof(InvitationCode));
            }
        }

        public List<LanguageModel> LanguageList
        {
            get => _languageList;
            set
            {
                _languageList = value;
                OnPropertyChanged(nameof(LanguageList));
            }
        }

        public LanguageModel SelectedLanguageKey
        {
            get => _selectedLanguageKey;
            set
            {
                _selectedLanguageKey = value;
                OnPropertyChanged(nameof(SelectedLanguageKey));
            }
        }

        /// <summary>
        /// Each read builds a new Command; the handler is async void, so it catches its own
        /// exceptions rather than leaving them to the caller.
        /// </summary>
        public ICommand ConfirmCommand => new Command(OnConfirmInvitationCode);
        public ICommand CancelCommand => new Command(OnCancel);

        private async void OnCancel()
        {
            await _navigationService.NavigateToLogin();
        }

        private async void OnConfirmInvitationCode()
        {
            try
            {
                // A null or empty code makes the command do nothing and show no message.
                if (!string.IsNullOrEmpty(InvitationCode))
                {
                    IsBusy = true;
                    // The language switches before the code is redeemed, so it stays switched even
                    // when UseInvitationCode throws.
                    _languageService.ChangeLanguage(SelectedLanguageKey?.LangKey);
                    await _registrationService.UseInvitationCode(InvitationCode);
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Page.Navigation.PushModalAsync(new RegistrationView(InvitationCode));
                    });
                }
            }
            catch (Exception e)
            {
                await _exceptionHandlerService.HandleException(e);
            }
            finally
            {
                // BeginInvokeOnMainThread only queues the push, so IsBusy can be cleared before
                // the registration page appears.
                IsBusy = false;
            }
        }
    }
}
