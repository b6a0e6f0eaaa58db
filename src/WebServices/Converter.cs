/*
 * Serializes objects to JSON text and back by passing straight to Json.NET's JsonConvert with its
 * default settings.
 */
using Newtonsoft.Json;

namespace GalsaNia.Core.WebServices
{
    public static class Converter
    {
        public static string SerializeObject(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public static T DeserializeObject<T>(string text)
        {
            return JsonConvert.DeserializeObject<T>(text);
        }
    }
}
