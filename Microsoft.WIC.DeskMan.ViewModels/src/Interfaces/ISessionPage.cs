/*
 * A contract for a page that exposes the XAML Loaded, Unloaded and PointerPressed events plus a
 * settable page name and session Guid.
 */
using System;

using Microsoft.UI.Xaml;

namespace Microsoft.WIC.DeskMan.ViewModels.Interfaces
{
    public interface ISessionPage
    {
        event RoutedEventHandler Loaded;

        event Microsoft.UI.Xaml.Input.PointerEventHandler PointerPressed;

        event RoutedEventHandler Unloaded;

        string PageName { get; set; }

        Guid Session { get; set; }
    }
}
