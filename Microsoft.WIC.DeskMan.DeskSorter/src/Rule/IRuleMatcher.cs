using System;
using System.Collections.Generic;
using Microsoft.WIC.DeskMan.Common.Schema;

namespace Microsoft.WIC.DeskMan.Rule.Interfaces
{
    public interface IRuleMatcherFactory
    {
        IRuleMatcher CreateRuleMatcher(List<SortRule> rules);
    }

    /// <summary>
    /// Sends items to the boxes of their rules; the first rule that matches wins.
    /// </summary>
    public interface IRuleMatcher
    {
        /// <summary>
        /// The given items grouped by the id of their box; items no rule matches are left out.
        /// </summary>
        Dictionary<Guid, List<FileProperties>> SortMany(IEnumerable<FileProperties> items);

        /// <summary>
        /// The id of the item's box, Guid.Empty when no rule matches.
        /// </summary>
        Guid SortOne(FileProperties item);
    }
}
