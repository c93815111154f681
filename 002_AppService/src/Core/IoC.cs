using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Reflection;

namespace AppService.Core
{
    /// <summary>
    /// The app-wide MEF container: hands out the [Export]s of the catalogued assemblies and the
    /// instances registered by the app.
    /// </summary>
    public static class IoC
    {
        private static CompositionContainer _container;

        public static void Initialize(IEnumerable<Assembly> assemblies, IEnumerable<string> directoryCatalogs = null)
        {
            var catalog = new AggregateCatalog();
            foreach (var assembly in assemblies)
                catalog.Catalogs.Add(new AssemblyCatalog(assembly));
            if (directoryCatalogs != null)
                foreach (var directory in directoryCatalogs)
                    catalog.Catalogs.Add(new DirectoryCatalog(directory));
            _container = new CompositionContainer(catalog);
        }

        /// <summary>
        /// Makes one shared instance available to Get, for types that carry no [Export].
        /// </summary>
        public static void Register<T>(T instance)
        {
            _container.ComposeExportedValue(instance);
        }

        public static T Get<T>()
        {
            return _container.GetExportedValue<T>();
        }
    }
}
