/*
 * Serves as a base view model that raises property change notifications and resolves shared
 * services from AppContainer in each constructor. Setting IsBusy sets IsEnabled to the opposite
 * value and shows or hides a localized loading dialog on the main thread. SetProperty raises
 * PropertyChanged only when the value differs, so properties built on it skip redundant
 * notifications, while IsLoading and IsEnabled raise on every set.
 */
using PoutryApps.Builders;
using PoutryApps.Services.General;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace PoutryApps.ViewModels
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected readonly IDialogService _dialogService;
        protected readonly ILanguageService _languageService;
        protected readonly INavigationService _navigationService;
        protected readonly IConnectionService _connectionService;
        protected readonly IExceptionHandlerService _exceptionHandlerService;

        private bool isBusy = false;
        private bool isLoading = false;
        private bool isEnabled = true;

        private int iterator = 0;

        private string title = string.Empty;
        protected Page Page;


        public bool IsBusy
        {
            get => isBusy;
            set
            {
                // The lines below run on every assignment, even when SetProperty found the value
                // unchanged and raised nothing.
                SetProperty(ref isBusy, value);
                // Disables bound controls while busy; for example IsBusy = true makes IsEnabled
                // false.
                IsEnabled = !value;
                if (value)
                {
                    // Dialog calls are queued onto the UI thread, so IsBusy can be set from
                    // background work.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _dialogService.ShowLoading(_languageService.GetString("str_Loading"));
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        _dialogService.HideLoading();
                    });
                }
            }
        }
        public bool IsLoading
        {
            get => isLoading;
            set
            {
                // Unlike SetProperty, this raises PropertyChanged even when the value is
                // unchanged.
                isLoading = value;
                OnPropertyChanged();
            }
        }

        public bool IsEnabled
        {
            get => isEnabled;
            set
            {
                isEnabled = value;
                OnPropertyChanged();
            }
        }
        public int Iterator
        {
            get => iterator;
            set => SetProperty(ref iterator, value);
        }
        public string Title
        {
            get => title;
            set => SetProperty(ref title, value);
        }



        /// <summary>
        /// Returns true only when the value changed; for example setting Title from "A" to "A"
        /// returns false and raises nothing. onChanged runs after the store but before
        /// PropertyChanged.
        /// </summary>
        protected bool SetProperty<T>(ref T backingStore, T value, [CallerMemberName] string propertyName = "", Action onChanged = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Read anew on each access with no change notification, so a binding sees the time at
        /// which it reads.
        /// </summary>
        public DateTime MaximumDate => DateTime.Now;

        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the delegate to a local keeps the null check and the invoke on the same
            // handler list.
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }


        /// <summary>
        /// Keeps the page in Page for subclasses; each constructor resolves the same five services.
        /// </summary>
        public BaseViewModel(Page page)
        {
            Page = page;

            _dialogService = AppContainer.Resolve<IDialogService>();
            _languageService = AppContainer.Resolve<ILanguageService>();
            _connectionService = AppContainer.Resolve<IConnectionService>();
            _exceptionHandlerService = AppContainer.Resolve<IExceptionHandlerService>();
            _navigationService = AppContainer.Resolve<INavigationService>();
        }

        public BaseViewModel(Page page, int iterator)
        {
            Page = page;
            // Goes through SetProperty, so a nonzero value raises PropertyChanged before any
            // binding has subscribed.
            Iterator = iterator;
            _dialogService = AppContainer.Resolve<IDialogService>();
            _languageService = AppContainer.Resolve<ILanguageService>();
            _connectionService = AppContainer.Resolve<IConnectionService>();
            _exceptionHandlerService = AppContainer.Resolve<IExceptionHandlerService>();
            _navigationService = AppContainer.Resolve<INavigationService>();
        }

        public BaseViewModel()
        {
            // This constructor leaves Page null.
            _dialogService = AppContainer.Resolve<IDialogService>();
            _languageService = AppContainer.Resolve<ILanguageService>();
            _connectionService = AppContainer.Resolve<IConnectionService>();
            _exceptionHandlerService = AppContainer.Resolve<IExceptionHandlerService>();
            _navigationService = AppContainer.Resolve<INavigationService>();
        }
    }
}
