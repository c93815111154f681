using AppService.Component;
using AppService.Core;
using System.Collections.Generic;
using System.Windows;

namespace AppService
{
    /// <summary>
    /// Base of the host app: builds the IoC container, reads the app's config and hooks crash
    /// reporting before the app starts its windows.
    /// </summary>
    public class TSApplication : Application
    {
        public static AppConfig appConfig;

        public TSApplication()
        {
            Configure();
            var app = this as ITSApplication;
            if (app != null)
            {
                appConfig = app.InitConfig();
                IoC.Get<IBugSplat>().InitBugSplat(app);
            }
        }

        /// <summary>
        /// The container holds the exports of the app's assembly, of this framework and of the
        /// assemblies in the named directories.
        /// </summary>
        protected virtual void Configure(List<string> externDirectoryCatalogs = null)
        {
            IoC.Initialize(new[] { GetType().Assembly, typeof(TSApplication).Assembly }, externDirectoryCatalogs);
        }
    }
}
