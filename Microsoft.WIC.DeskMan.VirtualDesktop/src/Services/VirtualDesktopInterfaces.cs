using System;
using System.Runtime.InteropServices;

namespace Microsoft.WIC.DeskMan.VirtualDesktop.Services
{
    // The shell's virtual-desktop interfaces as Windows 10 declares them. A COM interface lists its
    // methods in vtable order, so methods before the called ones are declared as well.

    internal enum AdjacentDesktop
    {
        LeftDirection = 3,
        RightDirection = 4
    }

    [ComImport]
    [Guid("92CA9DCD-5622-4BBA-A805-5E9F541BD8C9")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IObjectArray
    {
        void GetCount(out int count);

        void GetAt(int index, ref Guid iid, [MarshalAs(UnmanagedType.IUnknown)] out object obj);
    }

    [ComImport]
    [Guid("FF72FFDD-BE7E-43FC-9C03-AD81681E88E4")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVirtualDesktop
    {
        bool IsViewVisible(IntPtr view);

        Guid GetId();
    }

    [ComImport]
    [Guid("F31574D6-B682-4CDC-BD56-1827860ABEC6")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IVirtualDesktopManagerInternal
    {
        int GetCount();

        void MoveViewToDesktop(IntPtr view, IVirtualDesktop desktop);

        bool CanViewMoveDesktops(IntPtr view);

        IVirtualDesktop GetCurrentDesktop();

        void GetDesktops(out IObjectArray desktops);

        void GetAdjacentDesktop(IVirtualDesktop from, AdjacentDesktop direction, out IVirtualDesktop desktop);

        void SwitchDesktop(IVirtualDesktop desktop);

        IVirtualDesktop CreateDesktop();

        void RemoveDesktop(IVirtualDesktop desktop, IVirtualDesktop fallback);

        IVirtualDesktop FindDesktop(ref Guid desktopId);
    }
}
