/*
 * Pairs a language name with text content for one localized string.
 */
namespace FenveDex.Core
{
    
    public class LocalizationStringModel
    {
    
        public string Language { get; set; }

        public string Content { get; set; }

    }
}
