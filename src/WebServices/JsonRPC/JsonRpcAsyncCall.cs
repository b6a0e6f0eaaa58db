/*
 * Sends one JSON-RPC call through the AsyncCall plumbing. PrepareMessage fills a WebMessage with a
 * JSON body and headers. HandleResult turns the response text into either a result event or an
 * error event. The body carries message.requestId as it stands when PrepareMessage runs.
 */
using GalsaNia.Core.Utils;
using System;
using GalsaNia.Core.WebServices.RemoteServices;

namespace GalsaNia.Core.WebServices.JsonRPC
{
    public class JsonRpcAsyncCall<T> : AsyncCall<T>
    {
        private string Method;

        public JsonRpcAsyncCall(BaseService service, string url, string method)
            : base(service, url)
        {
            ContentType = "application/json; charset=utf-8";
            Method = method;
        }

        public override void HandleResult(WebMessage message, string resultText)
        {
            Logger.Log("[Json]HandleResult: " + resultText);            
            var jsonRpcResponse = Converter.DeserializeObject<JsonRpcResponse<T>>(resultText);
            // A non-null error object takes precedence; the result is delivered only when the
            // response has no error.
            if (jsonRpcResponse.error != null)
            {
                this.FireError(JsonRpcErrorToWebError(jsonRpcResponse.error));
            }
            else
            {
                this.FireResult(jsonRpcResponse.result);
            }
        }

        protected WebError JsonRpcErrorToWebError(JsonRpcError jsonRpcError)
        {
            WebError webError = new WebError();
            // Copies code, message and data field by field; data keeps the same array reference.
            webError.message = jsonRpcError.message;
            webError.data = jsonRpcError.data;
            webError.code = jsonRpcError.code;
            return webError;
        }

        public override void PrepareMessage(WebMessage message, params object[] parameters)
        {
            message.contentType = ContentType;
            message.url = Service.BuildUrl(Url);
            message.postData = buildPostData(message.requestId, parameters);
            // The method name goes both in the body and in this header.
            message.headers["X-JSON-RPC"] = Method;
        }

        private string buildPostData(int requestId, params object[] parameters)
        {
            JsonRpcCall call = new JsonRpcCall();
            call.method = Method;
            call.id = requestId;
            call.@params = parameters;
            return Converter.SerializeObject(call);
        }
    }
}
