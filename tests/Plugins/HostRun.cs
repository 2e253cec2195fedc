using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using FrontHost;
using Newtonsoft.Json.Linq;

namespace Brarovo.Tests.Plugins
{
    /// <summary>
    /// Starts a plugin in the host stand-in on an example scenario, changed by the test.
    /// </summary>
    internal static class HostRun
    {
        private static string Dir => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>An address on this machine that nothing listens at.</summary>
        public static string FreeUrl()
        {
            var socket = new TcpListener(IPAddress.Loopback, 0);
            socket.Start();
            int port = ((IPEndPoint)socket.LocalEndpoint).Port;
            socket.Stop();
            return $"http://127.0.0.1:{port}";
        }

        public static JObject Example(string name) => JObject.Parse(File.ReadAllText(Path.Combine(Dir, "examples", name + ".json")));

        public static string Plugin(string assembly, JObject scenario, HostOptions options = null) =>
            Host.Run(Path.Combine(Dir, assembly + ".dll"), scenario.ToString(), options ?? new HostOptions());

        /// <summary>Keeps only the scenario's steps about these entities, then waits.</summary>
        public static JObject StepsFor(this JObject scenario, int waitMs, params string[] ids)
        {
            var steps = new JArray();
            foreach (var step in scenario["steps"])
            {
                if (Array.IndexOf(ids, (string)step["id"]) >= 0)
                {
                    steps.Add(step);
                }
            }
            steps.Add(new JObject { ["do"] = "wait", ["ms"] = waitMs });
            scenario["steps"] = steps;
            return scenario;
        }
    }
}
