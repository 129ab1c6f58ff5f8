namespace FenveDex.Core
{
    public class Font
    {
        public int FontId { get; set; }
        /// <summary>
        /// Name you see in the GUI
        /// </summary>
        public string Name { get; set; } = null!;
        /// <summary>
        /// In PreviewHTTP there's a Fonts folder for each project, so just the name.ttf
        /// </summary>
        public string? Url { get; set; }
        /// <summary>
        /// Used in FFMPeg as the font "size=Size", you can have % in the string for variable size.
        /// </summary>
        public string Size { get; set; } = null!;
        public bool IsSystemFont { get; set; }
    }
}
