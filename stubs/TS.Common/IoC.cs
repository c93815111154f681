// Stand-in for the maker's common library TS.Common: a per-type store of single instances.
using System;
using System.Collections.Generic;

namespace TS.Common.Helper
{
    public static class IoC
    {
        static readonly Dictionary<Type, object> _singletons = new Dictionary<Type, object>();

        /// <summary>
        /// The stored instance of T; when there is none, a new one is made and stored if
        /// isNewSignton is true, else null is returned.
        /// </summary>
        public static T GetOrNewSigton<T>(bool isNewSignton = false) where T : class, new()
        {
            lock (_singletons)
            {
                if (_singletons.TryGetValue(typeof(T), out object instance))
                    return (T)instance;
                if (!isNewSignton)
                    return null;
                T created = new T();
                _singletons[typeof(T)] = created;
                return created;
            }
        }
    }
}
