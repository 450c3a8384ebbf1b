/*
 * Wraps the shell's internal virtual desktop manager, reached through COM, and turns its desktops
 * into models for the rest of the app. The constructor activates the shell object and asks it for
 * the manager, and the desktop operations then go through that one manager reference. Desktops are
 * read from the manager's object array by position. Each name comes from the user's registry entry
 * for that desktop or, when there is none, a default numbered name. Removal and switching catch
 * failures from the manager and fall back to another desktop or to a new one.
 */
using Microsoft.Win32;
using Microsoft.WIC.DeskMan.VirtualDesktop.Models;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.WIC.DeskMan.VirtualDesktop.Services
{
    internal enum APPLICATION_VIEW_CLOAK_TYPE : int
    {
        AVCT_NONE = 0,
        AVCT_DEFAULT = 1,
        AVCT_VIRTUAL_DESKTOP = 2
    }
    internal enum APPLICATION_VIEW_COMPATIBILITY_POLICY : int
    {
        AVCP_NONE = 0,
        AVCP_SMALL_SCREEN = 1,
        AVCP_TABLET_SMALL_SCREEN = 2,
        AVCP_VERY_SMALL_SCREEN = 3,
        AVCP_HIGH_SCALE_FACTOR = 4
    }
    /// <summary>
    /// Sequential layout with Pack 4 keeps X then Y in declared order with at most 4-byte
    /// alignment, so the struct crosses to native code as two adjacent ints.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode, Pack = 4)]
    internal struct Size
    {
        public int X;
        public int Y;
    }
    /// <summary>
    /// The attributes make the runtime treat this as an IUnknown-based COM interface with the given
    /// IID; it declares only QueryService, the one call the constructor makes.
    /// </summary>
    [Guid("6D5140C1-7436-11CE-8034-00AA006009FA")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IServiceProvider10
    {
        /// <summary>
        /// The result is marshalled as a raw IUnknown, so the caller casts it to the interface it
        /// asked for in riid.
        /// </summary>
        [return: MarshalAs(UnmanagedType.IUnknown)]
        object QueryService(ref Guid service, ref Guid riid);
    }
    /// <summary>
    /// Sequential layout keeps the four edges in declared order for native interop.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct Rect
    {
        public int Left;
        public int Top;
        public int Right;
        public int Bottom;
    }
    /// <summary>
    /// Represents a virtual desktop service
    /// </summary>
    public class VirtualDesktopService
    {
        /// <summary>
        /// Guids class
        /// </summary>
        internal static class Guids
        {
            /// <summary>
            /// CLSID the constructor activates to obtain the shell's service provider.
            /// </summary>
            public static readonly Guid ImmersiveShell = new Guid("C2F03A33-21F5-47FA-B4BB-156362A2F239");

            /// <summary>
            /// Service id passed to QueryService to request the desktop manager.
            /// </summary>
            public static readonly Guid VirtualDesktopManagerInternal = new Guid("C5E0CDCA-7B6E-41B2-9FC4-D93975CC467B");

            public static readonly Guid IVirtualDesktopManagerInternal = new Guid("F31574D6-B682-4CDC-BD56-1827860ABEC6");

            public static readonly Guid IVirtualDesktop = new Guid("FF72FFDD-BE7E-43FC-9C03-AD81681E88E4");
        }

        /// <summary>
        /// Registry key of virtual desktops
        /// </summary>
        private const string VIRTUAL_DESKTOP_KEY = @"HKEY_CURRENT_USER\SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\VirtualDesktops\Desktops\";

        /// <summary>
        /// IServiceProvider10
        /// </summary>
        private static IServiceProvider10 _shell;

        /// <summary>
        /// IVirtualDesktopManagerInternal
        /// </summary>
        private readonly IVirtualDesktopManagerInternal _manager;

        /// <summary>
        /// Constructor of VirtualDesktopService
        /// </summary>
        public VirtualDesktopService()
        {
            // Activates the shell COM object from its CLSID and casts it to the service-provider
            // interface; if either step fails, the constructor throws and no service is built.
            _shell = (IServiceProvider10)Activator.CreateInstance(Type.GetTypeFromCLSID(Guids.ImmersiveShell));
            var service = Guids.VirtualDesktopManagerInternal;
            // The interface id comes from the Guid attribute on the interop interface type, so it
            // has to match what the shell exposes for the manager.
            var riid = typeof(IVirtualDesktopManagerInternal).GUID;
            // The returned object is cast to the manager, and every later desktop call uses this
            // reference.
            _manager = (IVirtualDesktopManagerInternal)_shell.QueryService(ref service, ref riid);
        }

        /// <summary>
        /// Creates a desktop
        /// </summary>
        /// <returns>The virtual desktop model</returns>
        public VirtualDesktopModel CreateDesktop()
        {
            // The manager creates and returns the new desktop; its position is then found by
            // searching the full list in GetDesktopIndex.
            var desktop = _manager.CreateDesktop();
            // The default number is the zero-based position plus one, so position 3 of 4 gives "桌面
            // 4", while Index is the desktop count after creation.
            return new VirtualDesktopModel()
            {
                Id = desktop.GetId(),
                Name = GetDesktopName(desktop.GetId().ToString(), GetDesktopIndex(desktop) + 1),
                Index = _manager.GetCount()
            };
        }

        /// <summary>
        /// Returns the current desktop ID
        /// </summary>
        public Guid GetCurrentDesktopId() => _manager.GetCurrentDesktop().GetId();

        /// <summary>
        /// Returns the ID of the desktop at the index
        /// </summary>
        /// <returns>The Guid representation of the desktop</returns>
        public Guid GetDesktopId(int index)
        {
            var count = _manager.GetCount();

            // Checks against the live count, so GetAt is never asked for a position outside the
            // array.
            if (index < 0 || index >= count)
            {
                throw new ArgumentOutOfRangeException($"Desktop index out of range: index {index}");
            }

            // The array is fetched fresh on each call and released right after the element is
            // read; the desktop object is kept for the GetId call.
            _manager.GetDesktops(out var array);
            var riid = typeof(IVirtualDesktop).GUID;
            // GetAt takes the position and the requested interface id and returns the element as
            // an object, which is then cast.
            array.GetAt(index, ref riid, out var unkDesktop);
            Marshal.ReleaseComObject(array);

            return ((IVirtualDesktop)unkDesktop).GetId();
        }

        /// <summary>
        /// Returns a list of desktops
        /// </summary>
        /// <returns>A list of desktops</returns>
        public List<Desktop> GetDesktops()
        {
            // Starts empty, so a null or empty desktop array yields an empty list rather than
            // null.
            var desktops = new List<Desktop>();
            _manager.GetDesktops(out var array);
            if (array == null)
            {
                return desktops;
            }


            array.GetCount(out var count);
            if (count == 0)
            {
                return desktops;
            }

            // Index is 1-based: the first desktop (i = 0) gets Index 1 and, when it has no stored
            // name, "桌面 1".
            for (var i = 0; i < count; i++)
            {
                var riid = typeof(IVirtualDesktop).GUID;
                array.GetAt(i, ref riid, out var unkDesktop);
                var desktop = (IVirtualDesktop)unkDesktop;
                desktops.Add(new Desktop()
                {
                    Id = desktop.GetId(),
                    Name = GetDesktopName(desktop.GetId().ToString(), i + 1),
                    Index = i + 1
                });
            }

            // Released only after every element has been read, because GetAt needs the live array.
            Marshal.ReleaseComObject(array);
            return desktops;
        }

        /// <summary>
        /// Returns whether the desktop name has been modified
        /// </summary>
        public bool HasModifiedName(Guid id) => Registry.GetValue(VIRTUAL_DESKTOP_KEY + "{" + id.ToString() + "}", "Name", null) != null;

        /// <summary>
        /// Removes a desktop with fallback
        /// </summary>
        /// <param name="target">Target desktop</param>
        /// <param name="fallback">Fallback desktop</param>
        public bool RemoveDesktop(VirtualDesktopModel target, VirtualDesktopModel fallback)
        {
            // Both models are required; if either is missing, the method returns false without
            // calling the manager.
            if (target == null || fallback == null)
            {
                return false;
            }

            IVirtualDesktop removingDesktop;
            Guid id;

            // If the manager cannot find the target, the method returns false and nothing is
            // removed.
            try
            {
                id = target.Id;
                removingDesktop = _manager.FindDesktop(ref id);
            }
            catch
            {
                return false;
            }

            // The caller's fallback is tried first; if finding it or the removal throws, the catch
            // picks a fallback from the current list instead.
            try
            {
                id = fallback.Id;
                var fallbackDesktop = _manager.FindDesktop(ref id);
                _manager.RemoveDesktop(removingDesktop, fallbackDesktop);
                return true;
            }
            catch
            {
                // GetDesktopId throws ArgumentOutOfRangeException when there are no desktops, and
                // that exception leaves this method.
                var desktopId = GetDesktopId(0);
                id = desktopId;
                var firstDesktop = _manager.FindDesktop(ref id);

                IVirtualDesktop fallbackDesktop;
                // The fallback has to be a desktop other than the target, so the choice depends on
                // whether the target is the first one.
                if (removingDesktop.GetId() == desktopId)
                {
                    // get an adjacent desktop if we are removing the first desktop
                    // while not checking as it will fail on single desktop
                    _manager.GetAdjacentDesktop(firstDesktop, AdjacentDesktop.RightDirection, out fallbackDesktop);
                }
                else
                {
                    // else get the first desktop
                    fallbackDesktop = firstDesktop;
                }

                // Removing..
                _manager.RemoveDesktop(removingDesktop, fallbackDesktop);
                // Exceptions from this second attempt are not caught and reach the caller.
                return true;
            }
        }

        /// <summary>
        /// Switches desktop
        /// </summary>
        /// <param name="target">Target desktop</param>
        public VirtualDesktopModel SwitchDesktop(VirtualDesktopModel target)
        {
            // A null target means a new desktop is created and switched to.
            if (target != null)
            {
                // If the manager cannot find or switch to the target, a newly created desktop
                // takes its place and becomes the returned model.
                try
                {
                    var id = target.Id;
                    var desktop = _manager.FindDesktop(ref id);
                    _manager.SwitchDesktop(desktop);
                    // On success the caller's own model is returned unchanged.
                    return target;
                }
                catch
                {
                    var desktop = _manager.CreateDesktop();
                    _manager.SwitchDesktop(desktop);
                    // The default number and Index both come from the count after creation, so 3
                    // existing desktops give "桌面 4" and Index 4.
                    return new VirtualDesktopModel()
                    {
                        Id = desktop.GetId(),
                        Name = GetDesktopName(desktop.GetId().ToString(), _manager.GetCount()),
                        Index = _manager.GetCount()
                    };
                }
            }
            else
            {
                var desktop = _manager.CreateDesktop();
                // The model is built before the switch, and its count-based number and Index
                // already include the desktop just added.
                var result = new VirtualDesktopModel()
                {
                    Id = desktop.GetId(),
                    Name = GetDesktopName(desktop.GetId().ToString(), _manager.GetCount()),
                    Index = _manager.GetCount()
                };
                _manager.SwitchDesktop(desktop);
                return result;
            }
        }

        /// <summary>
        /// Gets target desktop index
        /// </summary>
        /// <param name="desktop">Target desktop</param>
        /// <returns>Target desktop index</returns>
        private int GetDesktopIndex(IVirtualDesktop desktop)
        {
            // Stays -1 when no id matches, which makes CreateDesktop's default number 0.
            int index = -1;
            _manager.GetDesktops(out var desktops);
            // The count is read from the manager again on each pass, and the loop stops at the
            // first matching id.
            for (var i = 0; i < _manager.GetCount(); i++)
            {
                var riid = typeof(IVirtualDesktop).GUID;
                desktops.GetAt(i, ref riid, out var virtualDesktop);

                if (desktop.GetId() == ((IVirtualDesktop)virtualDesktop).GetId())
                {
                    index = i;
                    break;
                }
            }
            // The array is released whether or not a match was found.
            Marshal.ReleaseComObject(desktops);
            return index;
        }

        /// <summary>
        /// Gets desktop name
        /// </summary>
        /// <param name="id">Desktop id</param>
        /// <param name="index">Desktop number used for the default name</param>
        /// <returns>Desktop name</returns>
        private static string GetDesktopName(string id, int index)
        {
            // The registry path is the desktops key plus the id in braces; Registry.GetValue
            // returns the null default when the key or the value is absent.
            var value = Registry.GetValue(VIRTUAL_DESKTOP_KEY + "{" + id + "}", "Name", null);
            if (value == null)
            {
                // Default names follow "桌面 N", the same pattern the view model's regex recognises
                // and renumbers.
                return $"桌面 { index }";
            }
            // A stored value is used as is, converted through ToString whatever its registry type.
            return value.ToString();
        }
    }
}
