/*
 * A plain settable implementation of IElementTag that holds action, element and page names with a
 * session Guid.
 */
#nullable enable
using System;

namespace Microsoft.WIC.DeskMan.ViewModels.Interfaces
{
    public class ElementTag : IElementTag
    {
        public string ActionName { get; set; }

        public string ElementName { get; set; }

        public string PageName { get; set; }

        public Guid Session { get; set; }
    }
}
