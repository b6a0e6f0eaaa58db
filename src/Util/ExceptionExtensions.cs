/*
 * Formats an exception and its InnerException chain as text. Each level's message and stack lines
 * are indented one tab deeper than the level before.
 */
using System;
using System.Linq;
using System.Text;

namespace GalsaNia.Core.Util
{
    public static class ExceptionExtensions
    {
        public static string GetFormatted(this Exception e)
        {
            var output = new StringBuilder();
            var current = e;
            int depth = 0;
            while (current != null)
            {
                output.Append(new string('\t', depth)).AppendLine(current.Message);
                if (current.StackTrace != null)
                    foreach (string line in current.StackTrace.Split('\n', '\r').Where(each => !string.IsNullOrEmpty(each)))
                        output.Append(new string('\t', depth)).AppendLine(line);
                current = current.InnerException;
                ++depth;
            }
            return output.ToString();
        }
    }
}
