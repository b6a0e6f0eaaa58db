// Stand-in for the game's web service, which is not rebuilt here: a plain JSON-RPC 2.0 server on
// http://127.0.0.1:PORT/ (PORT from the first argument). Method "add" answers the sum of its numeric
// params; any other method answers error -32601 "Method not found" with the method name as data.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Start(int.Parse(args[0]));
            Console.WriteLine("Serving JSON-RPC on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening and answers requests on a background thread.
        /// </summary>
        public static void Start(int port)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var thread = new Thread(() =>
            {
                while (true)
                    Answer(listener.GetContext());
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private static void Answer(HttpListenerContext context)
        {
            JObject request = JObject.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            var reply = new JObject();
            reply["jsonrpc"] = "2.0";
            reply["id"] = request["id"];
            string method = (string) request["method"];
            JToken[] parameters = request["params"].ToArray();
            if (method == "add")
            {
                if (parameters.All(each => each.Type == JTokenType.Integer))
                    reply["result"] = parameters.Sum(each => (long) each);
                else
                    reply["result"] = parameters.Sum(each => (double) each);
            }
            else
            {
                var error = new JObject();
                error["code"] = -32601;
                error["message"] = "Method not found";
                error["data"] = new JArray(method);
                reply["error"] = error;
            }
            byte[] body = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }
}
