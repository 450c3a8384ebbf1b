/*
 * Starts the single-instance app. The constructor builds the service container and hooks the
 * exception handlers. OnLaunched creates the main window and runs the Initialize of each
 * IInitializable service, then shows either an error page or the navigation root before starting
 * the notification app. The IBaseWindow factory returns the m_window field at the time of
 * resolution, so resolving it before OnLaunched assigns the window would give null.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using CommunityToolkit.Mvvm.DependencyInjection;
using Microsoft.UI.Xaml;
using Microsoft.WIC.Common;
using Microsoft.WIC.DeskMan.Common.Interfaces;
using Microsoft.WIC.DeskMan.NotificationLibrary;


using DeskMan.Navigation;

using Microsoft.WIC.DeskMan.Services.Extensions;

using Microsoft.WIC.DeskMan.Common.Extensions;
using Windows.ApplicationModel.Activation;

namespace DeskMan
{
    public partial class App :
        SingleInstanceApplication
    {
        private ILogger<App> _logger;

        private MainWindow m_window;

        public App()
        {
            // build service providers
            var service =
                new ServiceCollection()
                      .AddSingleton<IBaseWindow, MainWindow>(s => m_window)
                      .AddDeskManService();

            // The collection registers itself, so it can be resolved from the provider it builds.
            service.AddSingleton(service);

            Ioc.Default.ConfigureServices(service.BuildServiceProvider());

            // bind handlers
            SetUnhandledExceptionHandler();

            InitializeComponent();
        }

        protected override void OnLaunched(Microsoft.UI.Xaml.LaunchActivatedEventArgs args)
        {
            // The base constructor sets this when another instance already owns a window; that
            // instance was asked to show itself, so no window is created here.
            if (IsExiting)
            {
                return;
            }

            // main window
            m_window = new MainWindow();
            var hwin = m_window.Hwnd;
            m_window.Title = "桌面管理-设置中心";

            // Create logger
            _logger = Ioc.Default.GetRequiredService<ILogger<App>>();

            // Each service that fails is logged by its type name; when the run reports failure, a
            // small window with an exit page replaces the normal UI.
            if (!CommonExtensions.IocRunAll<IInitializable>(x =>
            {
                var x_init = x.Initialize();
                if (!x_init)
                {
                    _logger.LogCritical("Failed to initialize {0}", x.GetType().Name);
                }
                return x_init;
            }))
            {
                m_window.Content = new ExitDialog("发生错误，请稍后再试");
                // Sizes are in 96-DPI units, and SetWindowSize scales them to the window's DPI.
                WindowNative.SetWindowSize(hwin, 450, 200);
                m_window.Activate();
                return;
            }

            WindowNative.SetWindowSize(hwin, 830, 899);

            // init navi
            m_window.RootFrameContent = new NavigationRootPage();
            m_window.Activate();

            // start the notification app
            Utils.StartAppFromRegistry("Software\\DeskMan", "NotifyAppPath", _logger);
        }
    }
}
