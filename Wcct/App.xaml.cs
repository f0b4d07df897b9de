using System;
using System.IO;
using System.Windows;
using Pritebex.Toolkit;
using Pritebex.Toolkit.Logging;
using Pritebex.Toolkit.Modularity;
using Pritebex.Toolkit.Modularity.Behaviors;
using Pritebex.Toolkit.Navigability;
using Wcct.Infrastructure;

namespace Wcct
{
    /// <summary>
    /// Registers the services in the order the modules' constructors need them, runs the modules
    /// named in Modules.xml beside the exe, then shows the shell and its first page.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            // The toolkit reads the logger once, on first use, so it comes first.
            ServiceKit.Register<ILogger>(new TraceLogger());
            ServiceKit.Register<IResourceLoader>(new ResourceLoader());
            var shellModel = new ShellModel();
            ServiceKit.Register<IAppClosable>(shellModel);
            ServiceKit.Register<ITrayDataService>(new TrayDataService());

            // The content loader is also the registration behavior that collects the modules' views.
            var loader = new NavigationContentLoader();
            ServiceKit.Register<INavigationContentLoader>(loader);
            var navigation = new NavigationService();
            ServiceKit.Register<INavigationService>(navigation);

            var catalog = new XmlModuleCatalog(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules.xml"));
            catalog.Initialize();
            var modules = new ModuleManager(new ModuleInitializer(new IRegistrationBehavior[] { loader, new ModuleAwareBehavior() }));
            foreach (var credit in catalog.Modules)
            {
                modules.AddModule(credit);
            }
            // On the UI thread: the modules hook system events that must be raised there.
            modules.Run();

            // The shell's regions register "Navigation" and "Detail" as the window is built.
            var shell = new ShellWindow();
            shellModel.View = shell;
            MainWindow = shell;
            shell.Show();

            navigation.RequestNavigate("toolkit://Navigation/List/NavigationItem/with/Detail/View/WCSynopsisView");
        }

        /// <summary>
        /// The services have already stopped their helpers on the shell's Disposing; this disposes
        /// what is left, the tray icon included.
        /// </summary>
        protected override void OnExit(ExitEventArgs e)
        {
            ServiceKit.Close();
            base.OnExit(e);
        }
    }
}
