/*
 * A contract for a tag that pairs action, element and page names with a session Guid.
 */
#nullable enable
using System;

namespace Microsoft.WIC.DeskMan.ViewModels.Interfaces
{
    public interface IElementTag
    {
        string ActionName { get; set; }

        string ElementName { get; set; }

        string PageName { get; set; }

        Guid Session { get; set; }
    }
}
