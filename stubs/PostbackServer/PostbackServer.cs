// Stand-in for the FenbeTo plugin's backend, an outside server: it listens on this machine, records and
// prints the body of each POST to /api/postback/, and answers 200.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;

namespace PostbackServer
{
    public sealed class PostbackServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <param name="prefix">Where to listen, such as http://127.0.0.1:8765/.</param>
        public PostbackServer(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        /// <summary>The bodies received, in order.</summary>
        public List<string> Bodies { get; } = new List<string>();

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono PostbackServer.exe http://127.0.0.1:<port>/");
                return 2;
            }
            using (new PostbackServer(args[0]))
            {
                Console.WriteLine("[backend] listening at " + args[0]);
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                bool postback = context.Request.HttpMethod == "POST" && context.Request.Url.AbsolutePath == "/api/postback/";
                if (postback)
                {
                    lock (Bodies)
                    {
                        Bodies.Add(body);
                    }
                    Console.WriteLine("[backend] received " + body);
                }
                context.Response.StatusCode = postback ? 200 : 404;
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Stop();
        }
    }
}
