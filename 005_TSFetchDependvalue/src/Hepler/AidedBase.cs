/*
 * Static shared logger; callers use ?. so null simply disables logging.
 */
using TS.Base;

namespace TSFetchDependvalue.Hepler
{
    internal class AidedBase
    {
        internal static ILogBase LogProt { get; set; }
    }
}
