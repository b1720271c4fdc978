/*
 * Declares log levels, from verbose (0) through error (3), and a parameterless void delegate.
 */
using DmsNetCommon;

namespace DmsNetCommon
{
    public enum DNCLogLevel { LL_Verbose, LL_Trace, LL_Warning, LL_Error };

    public delegate void fun_type();
}
