/*
 * Tests the JSON-RPC client against a local game server that is started once and shared by every
 * test through a static address. The tests cover a successful add call, the request body and
 * headers, an error reply, failed sends, and the example program run end to end. Each test waits
 * on the call's task and then asserts on what the result or error events delivered.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.WebServices.JsonRPC;
using GalsaNia.Core.WebServices.RemoteServices;
using Xunit;

namespace GalsaNia.Core.Tests
{
    public class WebTests
    {
        /// <summary>
        /// The stand-in of the game's web service, started once on a free loopback port.
        /// </summary>
        private static readonly string ServerUrl = StartServer();

        private static string StartServer()
        {
            // Binding to port 0 makes the operating system choose a free port, which is read and
            // then released so the server can listen on it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            GameServer.Program.Start(port);
            return "http://127.0.0.1:" + port + "/";
        }

        /// <summary>
        /// Calls the method with 2 and 3, expecting a failure, and returns the last error raised. A
        /// result event fails the test, and null is returned if neither event fires.
        /// </summary>
        private static WebError CallForError(string baseUrl, string url, string method)
        {
            var call = new JsonRpcAsyncCall<int>(new BaseService(baseUrl), url, method);
            WebError error = null;
            call.ResultReceived += result => Assert.Fail("no result expected");
            call.ErrorReceived += each => error = each;
            call.Call(2, 3).Wait();
            return error;
        }

        [Fact]
        public void JsonRpcCallFiresTheResult()
        {
            var call = new JsonRpcAsyncCall<int>(new BaseService(ServerUrl), "", "add");
            int sum = 0;
            call.ResultReceived += result => sum = result;
            call.Call(2, 3).Wait();
            Assert.Equal(5, sum);
        }

        [Fact]
        public void JsonRpcMessageCarriesMethodParamsAndIdInBodyAndHeader()
        {
            var call = new JsonRpcAsyncCall<int>(new BaseService(ServerUrl), "rpc", "add");
            var message = new WebMessage();
            message.requestId = 9;
            call.PrepareMessage(message, 2, 3);
            Assert.Equal(ServerUrl + "rpc", message.url);
            // The request id 9 set on the message becomes the JSON-RPC id, and the two arguments
            // become the params array.
            Assert.Equal("{\"method\":\"add\",\"params\":[2,3],\"id\":9,\"jsonrpc\":\"2.0\"}", message.postData);
            Assert.Equal("add", message.headers["X-JSON-RPC"]);
        }

        [Fact]
        public void AnErrorReplyFiresAWebError()
        {
            WebError error = CallForError(ServerUrl, "", "jump");
            // -32601 is the JSON-RPC 2.0 code for an unknown method, and data echoes the requested
            // name.
            Assert.Equal(-32601, error.code);
            Assert.Equal("Method not found", error.message);
            Assert.Equal(new object[] { "jump" }, error.data);
        }

        [Fact]
        public void AFailedSendFiresAnErrorThatSaysWhy()
        {
            // This relies on nothing listening on loopback port 1, so the connection is refused.
            Assert.Contains("refused", CallForError("http://127.0.0.1:1/", "", "add").message);
            // The stand-in answers 404 to a host name other than the one it listens on.
            Assert.Contains("404", CallForError(ServerUrl.Replace("127.0.0.1", "localhost"), "", "add").message);
        }

        [Fact]
        public void ExampleLoadsItsManifestAndCallsTheService()
        {
            // Goes up five directories from the test output folder to reach the example's
            // manifest.
            string manifest = Path.Combine(AppContext.BaseDirectory, "..", "..", "..", "..", "..", "example", "manifest.xml");
            TextWriter console = Console.Out;
            var output = new StringWriter();
            // The console is redirected to capture the example's output and restored in finally,
            // even if Main throws.
            Console.SetOut(output);
            try
            {
                Example.Program.Main(new[] { manifest, ServerUrl, "add", "2", "3" });
            }
            finally
            {
                Console.SetOut(console);
            }
            string printed = output.ToString();
            Assert.Contains("level1: Loaded", printed);
            Assert.Contains("IsPreloadDone: True", printed);
            Assert.DoesNotContain("credits", printed);
            Assert.Contains("add returned 5", printed);
        }
    }
}
