/*
 * Exercises a request-queue component and a file reader by pumping engine frames from the test
 * thread while a loopback HTTP server answers on its own thread. Each test hands Sink instances
 * the test's got list, queues work, pumps frames until enough callbacks arrive, then checks the
 * callback text, the server's hit order and lines in the inherited Log.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TeltaNix.Http;
using TeltaNix.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The HTTP request queue against a loopback server, and the file reader.
    /// </summary>
    public class Services : Host
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each test starts with an empty list.
        /// </summary>
        private readonly List<string> got = new List<string>();

        private class Sink : IWWWResponse, IFileReadResponse
        {
            public List<string> got;
            public void OnWWWResponse(WWWRequest request, WWW www) => got.Add(request.url.Split('/').Last() + "=" + (www == null ? "null" : www.text));
            /// <summary>
            /// Bytes {1,2,250} become "1,2,250"; any body that is neither bytes nor a string throws
            /// on the cast.
            /// </summary>
            public void OnFileRead(object body) => got.Add(body is byte[] b ? string.Join(",", b) : (string)body);
        }

        /// <summary>
        /// A server on a free loopback port: "/ok..." answers its own name, anything else 500;
        /// hits lists the paths asked, in order.
        /// </summary>
        private sealed class Server : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            public readonly List<string> hits = new List<string>();
            public readonly string root;

            public Server()
            {
                // Port 0 lets the OS choose a free port; the probe is stopped so the HttpListener
                // can bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
                probe.Stop();
                listener.Prefixes.Add(root);
                listener.Start();
                new Thread(Loop) { IsBackground = true }.Start();
            }

            private void Loop()
            {
                try
                {
                    while (true)
                    {
                        // GetContext blocks until a request arrives; Dispose closes the listener,
                        // which makes it throw, and the empty catch then ends the thread.
                        var context = listener.GetContext();
                        // A path of "/ok" gives the name "ok".
                        string name = context.Request.Url.AbsolutePath.Trim('/');
                        // Locked because Hits reads the list from the test thread.
                        lock (hits) hits.Add(name);
                        context.Response.StatusCode = name.StartsWith("ok") ? 200 : 500;
                        var body = Encoding.UTF8.GetBytes(name);
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                }
                catch (Exception) { }
            }

            public string Hits() { lock (hits) return string.Join(" ", hits); }

            public void Dispose() => listener.Close();
        }

        /// <summary>
        /// Stops early once done returns true; the 5 ms sleep gives the server thread time to
        /// answer between frames.
        /// </summary>
        private void Frames(Func<bool> done, int limit = 2000)
        {
            for (int i = 0; i < limit && !done(); i++)
            {
                EngineHost.Frame();
                Thread.Sleep(5);
            }
        }

        [Fact]
        public void RequestQueueAnswersRetriesAndDrops()
        {
            using var server = new Server();
            var manager = new GameObject("WWW").AddComponent<WWWManager>();
            var sink = new Sink { got = got };
            manager.AddRequest(new WWWRequest(server.root + "ok", sink));
            // Three tries each get a 500, hence three "bad=null" callbacks and three hits.
            manager.AddRequest(new WWWRequest(server.root + "bad", sink) { requestTime = 3 });
            // An empty url is rejected inside AddRequest and only logged, so it produces no
            // callback.
            manager.AddRequest(new WWWRequest("", sink));
            // The asserts show that this request never reaches the server.
            manager.AddRequest(new WWWRequest { url = server.root + "never", response = sink });
            Assert.Contains("request url is empty", Log);
            Frames(() => got.Count == 4);
            // Twenty more frames with no exit condition show that no late callback or retry
            // follows.
            Frames(() => false, 20);
            Assert.Equal(new[] { "ok=ok", "bad=null", "bad=null", "bad=null" }, got);
            Assert.Equal("ok bad bad bad", server.Hits());
            Assert.Contains("[WWWManager.WWWRequest] Error Request, " + server.root + "bad", Log);
        }

        [Fact]
        public void RequestQueueTakesTurnsUntilEachIsSpent()
        {
            using var server = new Server();
            var manager = new GameObject("WWW").AddComponent<WWWManager>();
            var sink = new Sink { got = got };
            manager.AddRequest(new WWWRequest(server.root + "a", sink));
            manager.AddRequest(new WWWRequest(server.root + "b", sink) { requestTime = 2 });
            manager.AddRequest(new WWWRequest(server.root + "ok", sink));
            Frames(() => got.Count == 8);
            Frames(() => false, 20);
            // a fails five times, b twice and ok once, 8 in all; the queue serves them in turns
            // rather than finishing one request first.
            Assert.Equal("a b ok a b a a a", server.Hits());
        }

        [Fact]
        public void FileReaderReadsTextBytesAndSkipsAMissingFile()
        {
            File.WriteAllText(Path.Combine(data, "a.txt"), "hello");
            File.WriteAllBytes(Path.Combine(data, "b.bin"), new byte[] { 1, 2, 250 });
            var reader = new GameObject("FileReader").AddComponent<FileReader>();
            var sink = new Sink { got = got };
            Assert.True(reader.IsReady());
            reader.ReadText(data, "missing.txt", sink);
            reader.ReadText(data, "a.txt", sink);
            reader.ReadBytes(data, "b.bin", sink);
            reader.ReadText("file://" + data, "a.txt", sink);
            reader.ReadBytes("file://" + data, "b.bin", sink);
            EngineHost.Run(0.2f);
            // Sorted because callback order is not fixed; the missing file adds nothing to got.
            Assert.Equal(new[] { "1,2,250", "1,2,250", "hello", "hello" }, got.OrderBy(s => s));
            Assert.Contains("Cannot find file [" + Path.Combine(data, "missing.txt") + "]", Log);
        }
    }
}
