/*
 * Holds one titled block of text on an artist profile and turns it into lines for display. Content
 * is either plain text or a JSON array of objects with "language" and "content" keys.
 * SplitContents always splits the raw text. SplitContent first tries to pick the text for one
 * language.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace FenveDex.Core
{
    public class ArtistProfileInfoSection: IInfoSection
    {
        public int ArtistProfileInfoSectionId { get; set; }
        public int ArtistProfileId { get; set; }
        public string? Title { get; set; }
        /// <summary>
        /// The contents of the info section.  The split result of content is used, so content is required to contain at least one element.
        /// </summary>
        public string? Content { get; set; }
        public bool HasSpacer { get; set; }
        public int OrderBy { get; set; }
        public InfoSectionMobileState MobileState { get; set; }
        public string[] SplitContents
        {
            get
            {
                // Null or whitespace-only Content gives an empty array instead of one blank line.
                // Splitting uses Environment.NewLine, so stored line breaks must match the host's.
                return Content != null && !String.IsNullOrWhiteSpace(Content) ? Content.Split(Environment.NewLine) : new string[0];
            }
        }

        /// <summary>
        /// Walks every array element, and the last element whose "language" equals the argument
        /// wins. If parsing or any key lookup throws, for example with plain text or null Content,
        /// the raw Content is used instead. If no element matches, result stays empty, so asking
        /// for "French" when only an English entry exists returns an empty array, not the English
        /// text.
        /// </summary>
        public string[] SplitContent(string language = "English") {

            var result = "";

            try
            {
                var node = JsonNode.Parse(Content!);

                for (var i = 0; i < node!.AsArray().Count; i++)
                {
                    if (node![i]!["language"]!.ToString() == language)
                    {
                        result = node![i]!["content"]!.ToString();
                    }
                }                
            }
            catch (Exception)
            {
                result = Content;
            }

            return result != null && !String.IsNullOrWhiteSpace(result) ? result.Split(Environment.NewLine) : new string[0];
           
        }

        [JsonIgnore]
        public ArtistProfile? ArtistProfile { get; set; }
        
    }
}
