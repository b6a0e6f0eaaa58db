/*
 * Severity carried by a log message, printed as Log or Error.
 */
namespace GalsaNia.Core.WebServices
{
    public enum LogLevel
    {
        Log,
        Error
    }
}
