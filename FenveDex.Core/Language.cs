/*
 * A language name tied to a single project through ProjectId and its Project navigation.
 */
namespace FenveDex.Core
{
    public class Language
    {
        public int LanguageId { get; set; }
        public int ProjectId { get; set; }
        public string Name { get; set; } = null!;

        public Project Project { get; set; } = null!;
    }
}
