/*
 * Drives the editor for the custom sorting rules kept in the shared DeskSorterModel's
 * CustomizeProfile. The constructor splits the stored rules into three row sets: six fixed
 * file-type rows, an editable collection of keyword rows, and one catch-all keyword row whose
 * keyword is empty. The rule type chosen through SortByFileType or SortByNamePattern decides which
 * set SaveAndApplyCommand checks and writes back. On success the profile's rules are replaced, the
 * profile is passed to IDeskSorter.ApplyProfile and OnUpdate(true) is called. The two auto-sort
 * toggles write to both the model and the sorter.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter
{
    public class RuleViewModel : ObservableObject
    {
        private DeskSorterModel _model;
        private IDeskSorter _sorter;
        private RuleType _ruleType;
        /// <summary>
        /// The file-type rows and the keyword rows are both kept whatever _ruleType is, so
        /// switching between the two types keeps the edits in the other set; only the set that
        /// matches _ruleType is saved.
        /// </summary>
        private List<RuleItemViewModel> _fileTypeRuleItems;
        private ObservableCollection<RuleItemViewModel> _namePatternRuleItems;
        private RuleItemViewModel _otherNamePatternRuleItem;

        /// <summary>
        /// Both are set by _saveAndApply, and ErrMsg keeps its last message, so read ErrMsg only
        /// while HasErr is true.
        /// </summary>
        private bool _hasErr;
        private string _errMsg = string.Empty;

        public ICommand AddNewItemCommand;
        public ICommand SaveAndApplyCommand;

        private const string HAS_NO_BOX_ERR_MSG = "分区不能为空";
        private const string HAS_NO_KEY_WORD_ERR_MSG = "关键字不能为空";
        private const string KEY_WORD_CONFLICT_ERR_MSG = "关键字不能重复";

        public RuleViewModel()
        {
            _model = Ioc.Default.GetService<Model>().DeskSorterModel;
            // Only the first stored rule sets the type; with no rules, _ruleType keeps its default
            // value.
            if(_model.CustomizeProfile.Rules.Count > 0)
            {
                _ruleType = _model.CustomizeProfile.Rules[0].RuleType;
            }

            _sorter = Ioc.Default.GetService<IDeskSorter>();

            _fileTypeRuleItems = _getFileTypeRuleItems();
            _namePatternRuleItems = _getNamePatternRuleItems();
            _otherNamePatternRuleItem = _getOtherNamePatternRuleItem();

            AddNewItemCommand = new RelayCommand(_addNewItem);
            SaveAndApplyCommand = new RelayCommand(_saveAndApply);
        }

        public bool AutoSortOption
        {
            get => _model.AutoSortOption;
            // The callback runs only when the value changes. It sets the flag on both the model
            // and the sorter so they match, then calls OnUpdate without the argument that
            // _saveAndApply passes.
            set => SetProperty(_model.AutoSortOption, value, _model, (m, v) => 
            {
                m.AutoSortOption = v;
                _sorter.EnableAutoSort = v;
                _model.OnUpdate();
            });
        }

        public bool AutoSortNewItemOption
        {
            get => _model.AutoSortNewItemOption;
            set => SetProperty(_model.AutoSortNewItemOption, value, _model, (m, v) =>
            {
                m.AutoSortNewItemOption = v;
                _sorter.EnableAutoSortNewItem = v;
                _model.OnUpdate();
            });
        }

        /// <summary>
        /// Setting false does nothing; only true switches _ruleType, so the two properties act as a
        /// pair of exclusive options. PropertyChanged is raised under the name of the property that
        /// was set.
        /// </summary>
        public bool SortByFileType
        {
            get
            {
                return _ruleType == RuleType.File;
            }
            set
            {
                if (value)
                {
                    SetProperty(ref _ruleType, RuleType.File);
                }
            }
        }

        public bool SortByNamePattern
        {
            get
            {
                return _ruleType == RuleType.Pattern;
            }
            set
            {
                if (value)
                {
                    SetProperty(ref _ruleType, RuleType.Pattern);
                }
            }
        }

        public List<RuleItemViewModel> FileTypeRuleItems => _fileTypeRuleItems;

        /// <summary>
        /// Replacing the collection raises PropertyChanged, while _addNewItem and DeleteItem change
        /// the current collection in place.
        /// </summary>
        public ObservableCollection<RuleItemViewModel> NamePatternRuleItems
        {
            get => _namePatternRuleItems;

            set => SetProperty(ref _namePatternRuleItems, value);
        }

        public RuleItemViewModel OtherPatternRuleItem => _otherNamePatternRuleItem;

        public bool HasErr
        {
            get => _hasErr;
            set => SetProperty(ref _hasErr, value);
        }

        public string ErrMsg
        {
            get => _errMsg;
            set => SetProperty(ref _errMsg, value);
        }

        /// <summary>
        /// The new row has an empty keyword and points at the first box; with no boxes nothing is
        /// added. The row's keyword must be filled in before saving, or _saveAndApply stops with
        /// HAS_NO_KEY_WORD_ERR_MSG.
        /// </summary>
        private void _addNewItem()
        {
            var boxes = _model.CustomizeProfile.Boxes;
            if (boxes.Count > 0)
            {
                var firstBoxId = boxes[0].Id;
                var item = new SortRule(RuleType.Pattern, string.Empty, firstBoxId);
                NamePatternRuleItems.Add(new RuleItemViewModel(item, boxes));
            }
        }

        /// <summary>
        /// Remove matches by reference, because RuleItemViewModel does not override Equals. An item
        /// that is not in the collection leaves it unchanged, and the returned bool is discarded.
        /// </summary>
        public void DeleteItem(RuleItemViewModel item)
        {
            _ = NamePatternRuleItems.Remove(item);
        }

        /// <summary>
        /// Checks only the row set for the current _ruleType and stops at the first row that fails.
        /// The profile changes only when no row failed, and then all of its rules are replaced by
        /// the new list, so rules of the other type are removed.
        /// </summary>
        private void _saveAndApply()
        {
            HasErr = false;
            var rules = new List<SortRule>();
            if (_ruleType == RuleType.File)
            {
                // File-type rows only need a box; their keywords are the fixed FileType names, so
                // no keyword checks apply.
                foreach (var item in _fileTypeRuleItems)
                {
                    if(item.TargetBox == null)
                    {
                        HasErr = true;
                        ErrMsg = HAS_NO_BOX_ERR_MSG;
                        break;
                    }

                    rules.Add(new SortRule(_ruleType, item.KeyWord, item.TargetBox.Id));
                }
            }
            else
            {
                // The default string comparer is ordinal and case-sensitive, so "abc" and "ABC"
                // both pass. Rows with the keywords "a", "b", "a" fail at the third row.
                HashSet<string> processKeyWord = new HashSet<string>();

                foreach (var item in _namePatternRuleItems)
                {
                    if (item.TargetBox == null)
                    {
                        HasErr = true;
                        ErrMsg = HAS_NO_BOX_ERR_MSG;
                        break;
                    }

                    // The loaders split pattern rules on whether Param1 is empty. A saved keyword
                    // row with an empty keyword would therefore come back on the next load as the
                    // catch-all row.
                    if (string.IsNullOrEmpty(item.KeyWord))
                    {
                        HasErr = true;
                        ErrMsg = HAS_NO_KEY_WORD_ERR_MSG;
                        break;
                    }

                    if (processKeyWord.Contains(item.KeyWord))
                    {
                        HasErr = true;
                        ErrMsg = KEY_WORD_CONFLICT_ERR_MSG;
                        break;
                    }

                    processKeyWord.Add(item.KeyWord);
                    rules.Add(new SortRule(_ruleType, item.KeyWord, item.TargetBox.Id));
                }

                // The catch-all row, with an empty keyword, is always checked and always appended
                // last; with no boxes there is none, which fails as a row with no box. This runs
                // even when the loop above has already failed.
                if(_otherNamePatternRuleItem?.TargetBox == null)
                {
                    HasErr = true;
                    ErrMsg = HAS_NO_BOX_ERR_MSG;
                }
                else
                {
                    rules.Add(new SortRule(_ruleType, _otherNamePatternRuleItem.KeyWord, _otherNamePatternRuleItem.TargetBox.Id));
                }
            }

            // Reads the field directly; every failure path above sets it through HasErr.
            if(!_hasErr)
            {
                _model.CustomizeProfile.Rules = rules;
                // Any value that ApplyProfile returns is discarded, and OnUpdate(true) runs
                // whatever it returned.
                _ = _sorter.ApplyProfile(_model.CustomizeProfile);
                _model.OnUpdate(true);
            }
        }

        /// <summary>
        /// When at least one box exists this returns exactly six rows in the order below, and none
        /// when there are no boxes. A file type with no stored rule gets a new rule that points at
        /// the first box. For example, a profile holding only a Folder rule gives the stored Folder
        /// row plus five rows preset to boxes[0]. Only the first stored rule for each type is used.
        /// </summary>
        private List<RuleItemViewModel> _getFileTypeRuleItems()
        {
            var ruleList = _model.CustomizeProfile.Rules.Where(item => item.RuleType == RuleType.File);
            var boxes = _model.CustomizeProfile.Boxes;
            // Title is the row label; Param1 is the FileType name as text, and it must match the
            // Param1 of the stored file rules exactly.
            var names = new[] {
                new { Title = "文件夹整理至", Param1 = FileType.Folder.ToString() },
                new { Title = "软件整理至", Param1 = FileType.Software.ToString() },
                new { Title = "图片整理至", Param1 = FileType.Image.ToString() },
                new { Title = "音频视频整理至", Param1 = FileType.Media.ToString() },
                new { Title = "文档整理至", Param1 = FileType.File.ToString() },
                new { Title = "其他类型整理至", Param1 = FileType.Other.ToString() }
            };

            var fileTypeRuleItems = new List<RuleItemViewModel>();

            if (boxes.Count > 0)
            {
                foreach (var fileType in names)
                {
                    var rule = ruleList.Where(item => item.Param1 == fileType.Param1).FirstOrDefault() ??
                        new SortRule(RuleType.File, fileType.Param1, boxes[0].Id);

                    fileTypeRuleItems.Add(new RuleItemViewModel(rule, boxes, fileType.Title));
                }
            }

            return fileTypeRuleItems;
        }

        private ObservableCollection<RuleItemViewModel> _getNamePatternRuleItems()
        {
            // Rules with an empty Param1 are left to _getOtherNamePatternRuleItem, so the
            // catch-all rule never shows up as an ordinary keyword row.
            var ruleList = _model.CustomizeProfile.Rules.Where(item => item.RuleType == RuleType.Pattern && item.Param1 != string.Empty);
            var boxes = _model.CustomizeProfile.Boxes;

            // Returns an empty list when there are neither keyword rules nor boxes, so rows can
            // still be added once a box exists.
            if (ruleList.Count() > 0)
            {
                // Stored rules keep their order. A rule whose box no longer exists gets a row with
                // a null TargetBox.
                return new ObservableCollection<RuleItemViewModel>(
                    ruleList.Select(rule => new RuleItemViewModel(rule, boxes)));
            }
            // With no keyword rules, one blank row pointing at the first box is offered.
            if (boxes.Count > 0)
            {
                var firstBoxId = boxes[0].Id;
                var initRule = new SortRule(RuleType.Pattern, string.Empty, firstBoxId);
                return new ObservableCollection<RuleItemViewModel>() { new RuleItemViewModel(initRule, boxes) };
            }

            return new ObservableCollection<RuleItemViewModel>();
        }

        private RuleItemViewModel _getOtherNamePatternRuleItem()
        {
            // Only the first rule with an empty keyword is used. Any further ones are left out of
            // the editor and, because saving replaces all rules, dropped from the profile on save.
            var ruleList = _model.CustomizeProfile.Rules.Where(item => item.RuleType == RuleType.Pattern && item.Param1 == string.Empty);
            var boxes = _model.CustomizeProfile.Boxes;

            if (ruleList.Count() > 0)
            {
                return ruleList.Select(rule => new RuleItemViewModel(rule, boxes)).First();
            }
            if (boxes.Count > 0)
            {
                var firstBoxId = boxes[0].Id;
                var initRule = new SortRule(RuleType.Pattern, string.Empty, firstBoxId);
                return new RuleItemViewModel(initRule, boxes);
            }

            return null;
        }
    }
}
