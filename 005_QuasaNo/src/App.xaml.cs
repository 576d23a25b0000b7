using System.Windows;
using Microsoft.Practices.Unity;
using Prism.Events;
using Prism.Regions;
using QuasaNo.Factories;
using QuasaNo.Factories.Factories;
using QuasaNo.Services;
using QuasaNo.Views;
using ZMouseCalibrator;
using ZUpgradeManager;

namespace QuasaNo
{
    /// <summary>
    /// The program's start: one Unity container holding the services, factories, calibrator and
    /// upgrade manager, and the main window with its navigation region.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var container = new UnityContainer();
            container.RegisterType<IEventAggregator, EventAggregator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IRegionManager, RegionManager>(new ContainerControlledLifetimeManager());
            container.RegisterType<IProfileFactory, ProfileFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IActionMappingFactory, ActionMappingFactory>(new ContainerControlledLifetimeManager());
            container.RegisterType<IZMouseCalibrator, ZMouseCalibrator.ZMouseCalibrator>(new ContainerControlledLifetimeManager());
            container.RegisterType<IZUpgradeManager, ZUpgradeManager.ZUpgradeManager>(new ContainerControlledLifetimeManager(), new InjectionConstructor());
            container.RegisterType<IFileService, FileService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IProfileService, ProfileService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IMouseService, MouseService>(new ContainerControlledLifetimeManager());
            container.RegisterType<IConfigurationService, ConfigurationService>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<IWindowService>(WindowService.Current);
            container.RegisterType<object, ProfileConfigurationView>(nameof(ProfileConfigurationView));
            container.RegisterType<object, ActionMappingsView>(nameof(ActionMappingsView));
            container.RegisterType<object, EditOutputActionsView>(nameof(EditOutputActionsView));

            ((RegionManager)container.Resolve<IRegionManager>()).ViewFactory = viewName => container.Resolve<object>(viewName);

            MainWindow = container.Resolve<MainWindow>();
            MainWindow.Show();
        }
    }
}
