using Akavache;
using Autofac;
using PoutryApps.Repository;

namespace PoutryApps.Builders
{
    /// <summary>
    /// The app's one Autofac container; every service is a single instance. Build() replaces it.
    /// </summary>
    public static class AppContainer
    {
        private static IContainer _container;

        public static void Build()
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(BlobCache.LocalMachine).As<IBlobCache>();

            builder.RegisterType<GenericRepository>().As<IGenericRepository>().SingleInstance();
            // Every service class of the app (data, report and general) is registered for the
            // interfaces it implements.
            builder.RegisterAssemblyTypes(typeof(AppContainer).Assembly)
                .Where(t => t.Name.EndsWith("Service"))
                .AsImplementedInterfaces()
                .SingleInstance();

            _container = builder.Build();
        }

        public static T Resolve<T>()
        {
            return _container.Resolve<T>();
        }
    }
}
