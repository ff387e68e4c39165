using System.Threading.Tasks;
using PoutryApps.Views;
using Xamarin.Forms;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Swaps the application's main page between login and the side-menu shell, and pushes pages
    /// on the current navigation stack.
    /// </summary>
    public class NavigationService : INavigationService
    {
        public void InitNavigate()
        {
            Application.Current.MainPage = new LoginView();
        }

        public Task NavigateToLogin()
        {
            InitNavigate();
            return Task.CompletedTask;
        }

        public Task NavigateToMain()
        {
            Application.Current.MainPage = new MasterDetailPageView();
            return Task.CompletedTask;
        }

        public Task NavigateToAsync(Page currentPage, Page nextPage)
        {
            return currentPage.Navigation.PushAsync(nextPage);
        }

        /// <summary>
        /// Closes the top modal page if there is one, else pops the shell's detail stack.
        /// </summary>
        public Task GoBackAsync()
        {
            var mainPage = Application.Current.MainPage;
            if (mainPage.Navigation.ModalStack.Count > 0)
            {
                return mainPage.Navigation.PopModalAsync();
            }
            return (mainPage is MasterDetailPage masterDetailPage ? masterDetailPage.Detail : mainPage).Navigation.PopAsync();
        }
    }
}
