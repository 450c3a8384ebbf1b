/*
 * Holds one editable sorting-rule row: its keyword, the box it sends items to, and the boxes to
 * choose from. The SortRule passed in is only read at construction. Later edits stay in this
 * object until RuleViewModel builds new SortRule objects from its properties on save.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.WIC.DeskMan.Common.Schema;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter
{
    public class RuleItemViewModel : ObservableObject
    {
        private string _keyWord;
        private Box _targetBox;
        public string Title { get; init; }

        private IEnumerable<Box> _boxes;

        public RuleItemViewModel(SortRule rule, IEnumerable<Box> boxes, string title = null)
        {
            _keyWord = rule.Param1;
            // TargetBox is null when no box has the rule's TargetBoxId or when boxes is empty;
            // RuleViewModel rejects such a row on save.
            _targetBox = boxes.Where(box => box.Id == rule.TargetBoxId).FirstOrDefault();
            _boxes = boxes;

            Title = title;
        }

        public string KeyWord
        {
            get => _keyWord;
            set => SetProperty(ref _keyWord, value);
        }

        public Box TargetBox
        {
            get => _targetBox;
            set => SetProperty(ref _targetBox, value);
        }

        public IEnumerable<Box> Boxes => _boxes;
    }
}
