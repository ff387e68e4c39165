/*
 * Single awaitable entry point that receives an Exception.
 */
using System;
using System.Threading.Tasks;

namespace PoutryApps.Services.General
{
    public interface IExceptionHandlerService
    {
        Task HandleException(Exception exception);
    }
}
