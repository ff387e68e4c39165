/*
 * Pairs a language key with its display name.
 */
namespace PoutryApps.Models
{
    public class LanguageModel
    {
        public string LangKey { get; set; }
        public string LangName { get; set; }
    }
}
