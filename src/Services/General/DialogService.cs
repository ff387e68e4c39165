/*
 * Shows feedback to the user. Alerts and confirmations go through the current main page on the UI
 * thread. Toasts and the loading indicator are sent as MessagingCenter messages with
 * IDialogService as the sender, so a subscriber to those message names must display them.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Alerts go through the main page; loading and toasts are messages the platform shows.
    /// </summary>
    public class DialogService : IDialogService
    {
        public Task ShowDialog(string title, string message, string buttonLabel)
        {
            // Marshalled to the main thread, so callers on background tasks, such as list loads
            // started with Task.Run, can still show alerts.
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(title, message, buttonLabel));
        }

        public Task<bool> ConfirmDialog(string message, string yesLabel, string noLabel)
        {
            // The title is empty. The task's result is true when the yes button is pressed and
            // false for the no button.
            return Device.InvokeOnMainThreadAsync(() => Application.Current.MainPage.DisplayAlert(string.Empty, message, yesLabel, noLabel));
        }

        public void ShowToast(string message)
        {
            // The names ShowToast, ShowLoading and HideLoading must match the subscriber's
            // exactly. Nothing here waits for the message to be shown.
            MessagingCenter.Send<IDialogService, string>(this, "ShowToast", message);
        }

        public void ShowLoading(string loadingMessage)
        {
            MessagingCenter.Send<IDialogService, string>(this, "ShowLoading", loadingMessage);
        }

        public void HideLoading()
        {
            MessagingCenter.Send<IDialogService>(this, "HideLoading");
        }
    }
}
