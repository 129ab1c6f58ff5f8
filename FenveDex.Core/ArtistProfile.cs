/*
 * An entity for one artist's profile inside a project, with a required name, optional text, link
 * and hashtag fields, and the list of info sections that make up the profile body.
 */
using System.Text.Json.Serialization;
using System.ComponentModel.DataAnnotations;

namespace FenveDex.Core
{
    public class ArtistProfile
    {
        public int ArtistProfileId { get; set; }
        public int ProjectId { get; set; }
        [Required]
        public string Name { get; set; } = null!;
        public string? Description { get; set; }
        public string? WebsiteUrl { get; set; }
        public string? PictureUrl { get; set; }
        public string? Hashtags { get; set; }
        /// <summary>
        /// Left out of JSON, so serializing a profile does not include its parent project.
        /// </summary>
        [JsonIgnore]
        public Project Project { get; set; } = null!;
        public List<ArtistProfileInfoSection> ArtistProfileInfoSections { get; set; } = new ();
    }
}
