using System;
using PoutrySharedViewModels.Response;

namespace PoutrySharedViewModels.Exceptions
{
    /// <summary>
    /// A failed service call; Message joins the error keys, StatusCode is the HTTP status (0 when
    /// thrown before any request).
    /// </summary>
    public class ServiceException : Exception
    {
        public ErrorResponse ErrorResponse { get; }
        public int StatusCode { get; set; }

        public ServiceException(ErrorResponse errorResponse)
            : base(string.Join(", ", errorResponse.Errors ?? new string[0]))
        {
            ErrorResponse = errorResponse;
        }
    }
}
