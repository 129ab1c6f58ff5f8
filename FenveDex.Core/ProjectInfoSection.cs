/*
 * Represents one ordered info section of a project and turns its Content into display lines.
 * SplitContent reads Content as a JSON array of language/content objects and picks one language,
 * while SplitContents splits the raw text.
 */
using Microsoft.AspNetCore.Html;
using System;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace FenveDex.Core
{
    public class ProjectInfoSection : IInfoSection
    {
        public int ProjectInfoSectionId { get; set; }

        public int ProjectId { get; set; }

        public string Title { get; set; }

        public string Content { get; set; }

        public bool HasSpacer { get; set; }

        public int OrderBy { get; set; }

        public string[] SplitContents { 
            get
            {
                if(!string.IsNullOrWhiteSpace(Content))
                {
                    // Splits on Environment.NewLine, so the separator depends on the host platform
                    // and text using another line ending stays one element.
                    return Content.Split(Environment.NewLine);
                }

                return new string[0];
            }
        }

        public string[] SplitContent(string language = "English")
        {
            //try as a lang json formmat
            var result = "";
            try
            {
                var nodes = JsonNode.Parse(Content);
                for (int i = 0; i < nodes.AsArray().Count; i++)
                {
                    // The last entry that matches the language wins; if none match, result stays
                    // empty and an empty array is returned.
                    if (nodes[i]["language"].ToString() == language) { result = nodes[i]["content"].ToString(); }
                }
            }
            catch (Exception)
            {
                // Any parse or lookup failure, including plain-text Content, falls back to
                // splitting the whole Content.
                result = Content;
            }

            if (!string.IsNullOrWhiteSpace(result))
            {
                return result.Split(Environment.NewLine);
            }
            return new string[0];
        }


        #region Enums
        public InfoSectionMobileState MobileState { get; set; }

        #endregion

        #region Nav Properties
        [JsonIgnore]
        public Project Project { get; set; }
        #endregion
    }
}
