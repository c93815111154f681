using System;

namespace AppService.Extensions
{
    /// <summary>
    /// Gives T one lazily created, thread-safe Instance.
    /// </summary>
    public class Singleton<T> where T : class, new()
    {
        private static readonly Lazy<T> _instance = new Lazy<T>(() => new T());

        public static T Instance
        {
            get { return _instance.Value; }
        }
    }
}
