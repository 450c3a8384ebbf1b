/*
 * Edits the CustomizeProfile held by the shared DeskSorterModel in place and mirrors its boxes as
 * BoxViewModel wrappers. Colour and opacity are set once for all boxes, and a change to either
 * also rebuilds BoxColor, the brush that previews both together. AddBox and DeleteBox keep three
 * lists in step: the profile's boxes, its sort rules and the Boxes collection. The sorter sees
 * nothing until SaveAndApplyCommand runs, and it applies the profile only when at least one box
 * exists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.UI;
using Microsoft.UI.Xaml.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.Common.Services;
using Microsoft.WIC.DeskMan.ViewModels.Models;
using Windows.Storage;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter
{
    public class CustomizeViewModel : ObservableObject
    {
        /// <summary>
        /// The starting colour and opacity come from the first box; the stored opacity is a 0–1
        /// fraction shown here as a percent, e.g. 0.5 becomes 50, with the int cast truncating.
        /// </summary>
        public CustomizeViewModel()
        {
            _model = Ioc.Default.GetService<Model>().DeskSorterModel!;
            _sorter = Ioc.Default.GetService<IDeskSorter>();
            _color = new SolidColorBrush(_model.CustomizeProfile.Boxes[0].Color);
            _opacity = (int)(_model.CustomizeProfile.Boxes[0].Opacity * 100);
            _boxColor = _getBoxColor(_model.CustomizeProfile.Boxes[0].Color, _model.CustomizeProfile.Boxes[0].Opacity);
            _boxes = _getViewModelBoxes(_model.CustomizeProfile.Boxes);

            SaveAndApplyCommand = new RelayCommand(_saveAndApply);
            PickFileAsyncCommnad = new AsyncRelayCommand(_pickFileAsync);
        }

        public ImageProfile CustomizeBackgroundImage
        {
            get => _model.CustomizeBackgroundImage;
            set => SetProperty(_model.CustomizeBackgroundImage, value, _model, (m, v) => m.CustomizeBackgroundImage = v);
        }
        
        public ImageProfile ImageCustomizeProfile
        {
            get => _model.CustomizeProfile.ImageProfile;
            set => SetProperty(_model.CustomizeProfile.ImageProfile, value, _model.CustomizeProfile, (m, v) => m.ImageProfile = v);
        }

        public SolidColorBrush Color
        {
            get => _color;
            // Runs only when the new brush differs from the current one, and then paints every box
            // in the profile with its colour.
            set => SetProperty(_color, value, _model.CustomizeProfile, (m, v) =>
            {
                _color = value;
                foreach (var boxProfile in m.Boxes)
                {
                    boxProfile.Color = v.Color;
                }
                // The preview keeps the opacity already set, so changing colour does not reset
                // transparency, even with no box left.
                BoxColor = _getBoxColor(value.Color, (double)_opacity / 100);
            });
        }

        public SolidColorBrush BoxColor
        {
            get => _boxColor;
            set => SetProperty(ref _boxColor, value);
        }

        /// <summary>
        /// Setting false does nothing; since the getter compares colours, any other colour reads as
        /// neither black nor white.
        /// </summary>
        public bool IsBlackChecked
        {
            get => Color.Color == Colors.Black;
            set
            {
                if (value)
                {
                    Color = new SolidColorBrush(Colors.Black);
                }
            }
        }

        public bool IsWhiteChecked
        {
            get => Color.Color == Colors.White;
            set
            {
                if (value)
                {
                    Color = new SolidColorBrush(Colors.White);
                }
            }
        }

        public int Opacity
        {
            get => _opacity;
            // The percent is kept as-is but written to every box as a fraction, e.g. 40 becomes
            // 0.4, and the preview brush uses the same fraction.
            set => SetProperty(_opacity, value, _model.CustomizeProfile, (m, v) =>
            {
                _opacity = v;
                foreach (var boxProfile in m.Boxes)
                {
                    boxProfile.Opacity = (double)v / 100;
                }
                BoxColor = _getBoxColor(Color.Color, (double)value / 100);
            });
        }

        public ObservableCollection<BoxViewModel> Boxes
        {
            get => _boxes;
            set => SetProperty(ref _boxes, value);
        }

        public bool CustomizeSwitch
        {
            get => _customizeSwitch;
            set => SetProperty(ref _customizeSwitch, value);
        }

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

        public ICommand SaveAndApplyCommand;

        public IAsyncRelayCommand PickFileAsyncCommnad;

        /// <summary>
        /// Each new box gets exactly one RuleType.File rule for FileType.ALL that targets it, and
        /// any earlier no-box error is cleared; the returned wrapper is the one just appended.
        /// </summary>
        public BoxViewModel AddBox(Box box)
        {
            _model.CustomizeProfile.Boxes.Add(box);
            var rule = new SortRule(RuleType.File, FileType.ALL.ToString(), box.Id);
            _model.CustomizeProfile.Rules.Add(rule);
            HasErr = false;
            ErrMsg = string.Empty;

            Boxes.Add(new BoxViewModel(box));
            return Boxes.Last();
        }

        /// <summary>
        /// Each removal is independent and takes only the first match, so just one rule per id
        /// goes; an unknown id leaves all three lists unchanged.
        /// </summary>
        public void DeleteBox(Guid id)
        {
            var targetBox = _model.CustomizeProfile.Boxes.Where(box => box.Id == id).FirstOrDefault();
            if (targetBox != null)
            {
                _model.CustomizeProfile.Boxes.Remove(targetBox);
            }
            var targetRule = _model.CustomizeProfile.Rules.Where(rule => rule.TargetBoxId == id).FirstOrDefault();
            if (targetRule != null)
            {
                _model.CustomizeProfile.Rules.Remove(targetRule);
            }
            var vmBox = Boxes.Where(box => box.Id == id).FirstOrDefault();
            if (vmBox != null)
            {
                Boxes.Remove(vmBox);
            }
        }

        private ObservableCollection<BoxViewModel> _getViewModelBoxes(IEnumerable<Box> boxes)
        {
            return new ObservableCollection<BoxViewModel>(boxes.Select(item => new BoxViewModel(item)));
        }

        /// <summary>
        /// Color is a struct, so setting alpha changes only this copy; e.g. opacity 0.5 gives
        /// 127.5, which the byte cast truncates to alpha 127.
        /// </summary>
        private SolidColorBrush _getBoxColor(global::Windows.UI.Color color, double opacity)
        {
            color.A = (byte)(255 * opacity);
            return new SolidColorBrush(color);
        }

        /// <summary>
        /// With no boxes only HasErr and ErrMsg change; otherwise the profile goes to the sorter
        /// and the model is notified.
        /// </summary>
        private void _saveAndApply()
        {
            if (_model.CustomizeProfile.Boxes.Count > 0)
            {
                _sorter.ApplyProfile(_model.CustomizeProfile);
                _model.OnUpdate(true, false);
            }
            else
            {
                HasErr = true;
                ErrMsg = "请添加至少一个分区";
            }
        }

        /// <summary>
        /// A null result leaves both images untouched; otherwise one new ImageProfile becomes both
        /// the background and the profile's image.
        /// </summary>
        private async Task _pickFileAsync()
        {
            var file = await Ioc.Default.GetService<FileOpenPickerService>().PickFileAsync();
            if (file != null)
            {
                CustomizeBackgroundImage = new ImageProfile(file.Path);
                ImageCustomizeProfile = CustomizeBackgroundImage;
            }
        }

        private SolidColorBrush _color;
        private SolidColorBrush _boxColor;
        private DeskSorterModel _model;
        private int _opacity;
        private IDeskSorter _sorter;
        private bool _customizeSwitch;
        /// <summary>
        /// These wrappers hold the same Box objects the profile holds, so edits through a wrapper
        /// change the profile directly.
        /// </summary>
        private ObservableCollection<BoxViewModel> _boxes;
        private bool _hasErr;
        private string _errMsg = string.Empty;
    }
}
