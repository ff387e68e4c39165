/*
 * Dialog contract: the alert and the confirm are awaitable, with the confirm yielding a bool,
 * while the toast and the loading show/hide pair are synchronous void calls.
 */
using System.Threading.Tasks;

namespace PoutryApps.Services.General
{
    public interface IDialogService
    {
        Task ShowDialog(string title, string message, string buttonLabel);
        void ShowToast(string message);
        Task<bool> ConfirmDialog(string message, string yesLabel, string noLabel);
        void ShowLoading(string loadingMessage);
        void HideLoading();
    }
}
