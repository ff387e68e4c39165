/*
 * Navigation contract with awaitable moves to login, to main, from a current Xamarin.Forms Page to
 * a next one, and back, plus a synchronous InitNavigate.
 */
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PoutryApps.Services.General
{
    public interface INavigationService
    {
        Task NavigateToLogin();
        Task NavigateToMain();
        Task NavigateToAsync(Page currentPage, Page nextPage);
        void InitNavigate();
        Task GoBackAsync();
    }
}
