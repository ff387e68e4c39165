namespace PoutrySharedViewModels.Response
{
    /// <summary>
    /// Error body of a failed call: resource keys such as "str_RecordNotFound".
    /// </summary>
    public class ErrorResponse
    {
        public string[] Errors { get; set; }

        public ErrorResponse() : this(new string[0])
        {
        }

        public ErrorResponse(string error) : this(new[] { error })
        {
        }

        public ErrorResponse(string[] errors)
        {
            Errors = errors;
        }
    }
}
