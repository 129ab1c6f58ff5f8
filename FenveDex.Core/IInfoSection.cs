/*
 * Contract for an ordered, titled content block with an optional spacer, a mobile display state
 * and a read-only split view of its content.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace FenveDex.Core;

public interface IInfoSection
{
    string Title { get; set; }
    string Content { get; set; }
    bool HasSpacer { get; set; }
    int OrderBy { get; set; }
    InfoSectionMobileState MobileState { get; set; }

    string[] SplitContents { get; }
};
