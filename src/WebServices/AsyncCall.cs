using System;
using System.Threading;
using System.Threading.Tasks;
using GalsaNia.Core.WebServices.RemoteServices;

namespace GalsaNia.Core.WebServices
{
    /// <summary>
    /// One kind of call to a web service. Each Call sends a new message with its own request id; the
    /// reply text goes to HandleResult, and a send that fails is fired as an error.
    /// </summary>
    public abstract class AsyncCall<T>
    {
        private static int _lastRequestId;

        protected readonly BaseService Service;
        protected readonly string Url;
        protected string ContentType;

        public event Action<T> ResultReceived;
        public event Action<WebError> ErrorReceived;

        protected AsyncCall(BaseService service, string url)
        {
            Service = service;
            Url = url;
        }

        public abstract void PrepareMessage(WebMessage message, params object[] parameters);

        public abstract void HandleResult(WebMessage message, string resultText);

        /// <summary>
        /// The task ends once the result or the error has been fired.
        /// </summary>
        public Task Call(params object[] parameters)
        {
            var message = new WebMessage();
            message.requestId = Interlocked.Increment(ref _lastRequestId);
            PrepareMessage(message, parameters);
            return Service.Send(message).ContinueWith(send =>
            {
                if (send.IsFaulted)
                {
                    var error = new WebError();
                    error.message = send.Exception.GetBaseException().Message;
                    FireError(error);
                }
                else
                    HandleResult(message, send.Result);
            });
        }

        protected void FireResult(T result)
        {
            if (ResultReceived != null)
                ResultReceived(result);
        }

        protected void FireError(WebError error)
        {
            if (ErrorReceived != null)
                ErrorReceived(error);
        }
    }
}
