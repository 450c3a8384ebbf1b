/*
 * Lets the user pick one of the model's predefined profiles and apply it. The choice lives only in
 * the model as SelectedProfileId; SelectedIndex converts it to and from a list position.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.DependencyInjection;
using CommunityToolkit.Mvvm.Input;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.Common.Schema;
using Microsoft.WIC.DeskMan.ViewModels.Models;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter
{
    public class DefaultViewModel : ObservableObject, IInitializable
    {
        public DefaultViewModel()
        {
            _model = Ioc.Default.GetRequiredService<Model>().DeskSorterModel!;
            _sorter = Ioc.Default.GetRequiredService<IDeskSorter>();

            SaveAndApplyCommand = new RelayCommand(_saveAndApply);
        }

        /// <summary>
        /// 初始化。
        /// </summary>
        public bool Initialize()
        {
            return true;
        }

        public IEnumerable<DefaultSettingModel> DefaultProfilesList => _model.DefaultProfilesList;

        public int SelectedIndex
        {
            // Reading can change the model: an unknown selected id is reset to the first profile's
            // id.
            get => _getSelectedIndex(_model.SelectedProfileId);
            // Only when v differs from the current index is the Id at position v stored; an
            // out-of-range index throws.
            set => SetProperty(_getSelectedIndex(_model.SelectedProfileId), value, _model, (m, v) => m.SelectedProfileId = m.DefaultProfilesList[v].Id);
        }

        public ICommand SaveAndApplyCommand;

        private void _saveAndApply()
        {
            // Reading SelectedIndex here first repairs an unknown selection before the profile is
            // looked up.
            var profile = _model.DefaultProfilesList[SelectedIndex].Profile;
            _sorter.ApplyProfile(profile);
            _model.OnUpdate(false, true);
        }

        /// <summary>
        /// 根据Id获取该种DefaultProfile的下标。<br/>
        /// 若无法找到，则选中第一项并返回0。
        /// </summary>
        private int _getSelectedIndex(string id)
        {
            // Pairs each profile with its position and takes the first whose Id matches, e.g. ids
            // [a, b, c] with b selected give 1; an empty list makes First throw.
            var index = _model.DefaultProfilesList.Select((value, index) => new
            {
                value,
                index
            }).Where(item => item.value.Id == _model.SelectedProfileId).FirstOrDefault()?.index;
            if (index == null)
            {
                _model.SelectedProfileId = _model.DefaultProfilesList.First().Id;
                return 0;
            }
            else
            {
                return (int)index;
            }
        }

        private DeskSorterModel _model;
        private readonly IDeskSorter _sorter;
    }
}
