/*
 * Wraps one Box for binding; setters write into that same Box instance, so the model changes at
 * once, and notifications fire only when the value actually differs.
 */
using System;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.WIC.DeskMan.Common.Schema;
using Rectangle = Microsoft.WIC.DeskMan.Common.Schema.Rectangle<float>;

namespace Microsoft.WIC.DeskMan.ViewModels.ViewModels.DeskSorter
{
    public class BoxViewModel : ObservableObject
    {
        public BoxViewModel(Box box)
        {
            _box = box;
        }

        public Guid Id
        {
            get => _box.Id;
        }

        public string Name
        {
            get => _box.Name;
            set => SetProperty(_box.Name, value, _box, (m, v) =>
            {
                // Null or empty input stores a fixed default name instead, so a box never ends up
                // nameless.
                if (string.IsNullOrEmpty(v))
                {
                    m.Name = "未命名";
                }
                else
                {
                    m.Name = v;
                }
            });
        }
        public Rectangle Rectangle
        {
            get => _box.Rectangle;
            set => SetProperty(_box.Rectangle, value, _box, (m, v) => m.Rectangle = v);
        }

        private Box _box;
    }
}
