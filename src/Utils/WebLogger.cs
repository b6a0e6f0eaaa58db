/*
 * Flattens a WebError into one error-level log entry: the message, then each data item's ToString
 * on its own line. Without DEBUG the call is compiled out.
 */
using System.Text;
using GalsaNia.Core.WebServices;

namespace GalsaNia.Core.Utils
{
    public static class WebLogger
    {
        public static void Log(WebError error)
        {
            var builder = new StringBuilder();
            builder.AppendLine(error.message);
            if (error.data != null)
            {
                foreach (var item in error.data)
                    builder.AppendLine(item.ToString());
            }
            Logger.Log(builder.ToString(), LogLevel.Error);
        }
    }
}
