/*
 * Plain field-only shapes of JSON-RPC 2.0 request, response and error objects, serialized and
 * deserialized by the JSON converter; field names match the names on the wire.
 */
namespace GalsaNia.Core.WebServices.JsonRPC
{
    public class JsonRpcResponse<T>
    {
        public JsonRpcResponse()
        {
        }

        public JsonRpcError error;
        public T result;
        public string id;
        public string jsonrpc;

    }

    public class JsonRpcError
    {
        public JsonRpcError()
        {
        }

        public int code;
        public string message;
        public object[] data;
    }

    public class JsonRpcCall
    {
        public JsonRpcCall()
        {
        }

        public string method;
        public object[] @params;
        public int id;

        /// <summary>
        /// Requests default to protocol version 2.0.
        /// </summary>
        public string jsonrpc = "2.0";
    }
}
