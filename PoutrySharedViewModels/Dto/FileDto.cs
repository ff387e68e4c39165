/*
 * Carries a file as its name and its content encoded in a string.
 */
namespace PoutrySharedViewModels.Dto
{
    public class FileDto
    {
        public string FileName { get; set; }
        public string Base64Content { get; set; }
    }
}
