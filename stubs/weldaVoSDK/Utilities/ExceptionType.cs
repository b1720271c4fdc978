// Stand-in (weldaVo Work SDK, utilities library): the log type that Log.PublishException and
// CloudLog.PublishException route on. The parts name the error type Errors (013),
// ExceptionTypeError and NONSPECIFIC (011) and Error (014): one value, so none is dropped.
namespace weldaVo.Utilities
{
    public enum ExceptionType
    {
        Fatal,
        Errors,
        Warnings,
        Information,
        Debug,
        Error = Errors,
        ExceptionTypeError = Errors,
        NONSPECIFIC = Errors
    }
}
