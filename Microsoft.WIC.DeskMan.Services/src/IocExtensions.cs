/*
 * Registers the desk manager's common, view model, desk sorter and virtual desktop services on one
 * dependency injection collection through a single chained extension call.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.WIC.DeskMan.Common.Extensions;
using Microsoft.WIC.DeskMan.DeskSorter.Extensions;
using Microsoft.WIC.DeskMan.ViewModels.Extensions;
using Microsoft.WIC.DeskMan.VirtualDesktop.Extensions;

namespace Microsoft.WIC.DeskMan.Services.Extensions
{
    public static class IocExtensions
    {
        public static IServiceCollection AddDeskManService(this IServiceCollection serviceCollection)
        {
            // The chain's final result is returned so callers can keep chaining registrations.
            return serviceCollection.AddCommonServices().AddDeskManViewModels().AddDeskSorterService()
                .AddVirtualDesktopServices();
        }
    }
}
