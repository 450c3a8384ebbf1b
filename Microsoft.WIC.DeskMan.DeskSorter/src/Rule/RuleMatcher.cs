using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.Rule.Interfaces;

namespace Microsoft.WIC.DeskMan.Rule
{
    public class RuleMatcherFactory : IRuleMatcherFactory
    {
        public IRuleMatcher CreateRuleMatcher(List<SortRule> rules) => new RuleMatcher(rules);
    }

    public class RuleMatcher : IRuleMatcher
    {
        private readonly List<SortRule> _rules;

        public RuleMatcher(List<SortRule> rules)
        {
            _rules = rules;
        }

        public Dictionary<Guid, List<FileProperties>> SortMany(IEnumerable<FileProperties> items)
        {
            return items
                .GroupBy(SortOne)
                .Where(x => x.Key != Guid.Empty)
                .ToDictionary(x => x.Key, x => x.ToList());
        }

        public Guid SortOne(FileProperties item)
        {
            return _rules.FirstOrDefault(rule => IsMatch(rule, item))?.TargetBoxId ?? Guid.Empty;
        }

        /// <summary>
        /// A pattern rule matches a file name holding its keyword, ignoring case; an empty keyword
        /// matches every item. A file-type rule matches an item sharing a bit with the FileType
        /// named by Param1; a name that is no FileType matches nothing.
        /// </summary>
        private static bool IsMatch(SortRule rule, FileProperties item)
        {
            if (rule.RuleType == RuleType.Pattern)
            {
                return Path.GetFileName(item.Filename).Contains(rule.Param1 ?? string.Empty, StringComparison.OrdinalIgnoreCase);
            }

            return Enum.IsDefined(typeof(FileType), rule.Param1 ?? string.Empty)
                && (item.FileType & Enum.Parse<FileType>(rule.Param1)) != 0;
        }
    }
}
