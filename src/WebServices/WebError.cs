/*
 * An error from a web call: a message, optional data items and a numeric code.
 */
namespace GalsaNia.Core.WebServices
{
    public class WebError
    {
        public string message;
        public object[] data;
        public int code;
    }
}
