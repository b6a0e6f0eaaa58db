/*
 * One request to send: its id, url, content type, body and extra headers. The headers start as an
 * empty dictionary, so Send can iterate them even when none were added.
 */
using System.Collections.Generic;

namespace GalsaNia.Core.WebServices
{
    public class WebMessage
    {
        public int requestId;
        public string url;
        public string contentType;
        public string postData;
        public Dictionary<string, string> headers = new Dictionary<string, string>();
    }
}
