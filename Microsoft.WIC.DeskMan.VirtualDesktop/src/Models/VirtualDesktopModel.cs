using CommunityToolkit.Mvvm.ComponentModel;
using System;

namespace Microsoft.WIC.DeskMan.VirtualDesktop.Models
{
    /// <summary>
    /// Represents a VirtualDesktop model
    /// </summary>
    public class VirtualDesktopModel : ObservableObject
    {
        /// <summary>
        /// Gets or sets Id
        /// </summary>
        private Guid _id;
        /// <summary>
        /// Each setter raises PropertyChanged only when the value actually changes, as SetProperty
        /// compares before assigning.
        /// </summary>
        public Guid Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        /// <summary>
        /// Gets or sets Name
        /// </summary>
        private string _name;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }

        /// <summary>
        /// Gets or sets targeted mark
        /// </summary>
        private bool _isTargeted;
        /// <summary>
        /// Marks the desktop selected in this view; it is separate from the shell's current desktop
        /// and is kept only in memory.
        /// </summary>
        public bool IsTargeted
        {
            get => _isTargeted;
            set => SetProperty(ref _isTargeted, value);
        }

        /// <summary>
        /// Gets or sets index
        /// </summary>
        private int _index;
        public int Index
        {
            get => _index;
            set => SetProperty(ref _index, value);
        }
    }
}
