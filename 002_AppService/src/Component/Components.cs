using AppService.Core;

namespace AppService.Component
{
    /// <summary>
    /// Shortcuts to the framework's services in the IoC container.
    /// </summary>
    public static class Components
    {
        public static ILanguageService LanSer
        {
            get { return IoC.Get<ILanguageService>(); }
        }
    }
}
