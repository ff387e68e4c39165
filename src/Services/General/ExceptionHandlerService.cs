/*
 * Turns a caught exception into an alert. Error keys are translated through the language service,
 * joined one per line, and shown under a translated failure title with a translated OK button.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using PoutrySharedViewModels.Exceptions;

namespace PoutryApps.Services.General
{
    /// <summary>
    /// Shows a caught exception to the user; error keys from the server are translated.
    /// </summary>
    public class ExceptionHandlerService : IExceptionHandlerService
    {
        #region Fields
        private readonly IDialogService _dialogService;
        private readonly ILanguageService _languageService;
        #endregion

        #region Constructor
        public ExceptionHandlerService(IDialogService dialogService, ILanguageService languageService)
        {
            _dialogService = dialogService;
            _languageService = languageService;
        }
        #endregion

        #region Methods
        public async Task HandleException(Exception exception)
        {
            // A ServiceException with an error list shows every key in it. Any other exception,
            // including a ServiceException with no ErrorResponse or no Errors, shows its Message.
            // Because GetString returns unknown keys unchanged, plain messages pass through as
            // they are.
            var keys = exception is ServiceException serviceException && serviceException.ErrorResponse?.Errors != null
                ? serviceException.ErrorResponse.Errors
                : new[] { exception.Message };
            // Each key becomes one line, so two keys give two translated lines joined by a
            // newline.
            var message = string.Join(Environment.NewLine, keys.Select(_languageService.GetString));
            await _dialogService.ShowDialog(_languageService.GetString("str_Failure"), message, _languageService.GetString("str_Ok"));
        }
        #endregion
    }
}
