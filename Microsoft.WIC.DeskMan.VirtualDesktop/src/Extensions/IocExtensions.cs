/*
 * Registers the virtual desktop service and its view model as singletons, so every resolution
 * shares one instance of each.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.WIC.DeskMan.VirtualDesktop.Services;
using Microsoft.WIC.DeskMan.VirtualDesktop.ViewModels;

namespace Microsoft.WIC.DeskMan.VirtualDesktop.Extensions
{
    /// <summary>
    /// Represents a Ioc extension
    /// </summary>
    public static class IocExtensions
    {
        public static IServiceCollection AddVirtualDesktopServices(this IServiceCollection serviceCollection)
        {
            // Returns the same collection, so further registrations can be chained.
            return serviceCollection.AddSingleton<VirtualDesktopService>().AddSingleton<VirtualDesktopViewModel>();
        }
    }
}
