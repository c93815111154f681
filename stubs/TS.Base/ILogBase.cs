// Stand-in for the maker's base library TS.Base: the logger interface that the program hands to
// its libraries (register, purchase, TSFetchDependvalue).
using System;

namespace TS.Base
{
    public interface ILogBase
    {
        void Info(string message);
        void Error(string message, Exception ex);
    }
}
