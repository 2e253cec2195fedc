// Stand-in for the point-of-sale front program, which is not part of this tree: it loads one plugin,
// fills PluginContext, plays a scenario file and prints what the plugin does. It grants no licence.
using System;
using System.IO;

namespace FrontHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("usage: mono FrontHost.exe <plugin .dll> <scenario .json>");
                return 2;
            }
            Host.Run(Path.GetFullPath(args[0]), File.ReadAllText(args[1]), new HostOptions(), Console.Out);
            return 0;
        }
    }

    /// <summary>
    /// Answers of the host that only a test's own call sets.
    /// </summary>
    [Serializable]
    public class HostOptions
    {
        /// <summary>The host refuses to register a payment system: LicenseRestriction or PaymentSystemRegistration.</summary>
        public string RefuseRegistration { get; set; }

        /// <summary>So many SubmitChanges calls in a row find the entity busy.</summary>
        public int BusySubmits { get; set; }
    }

    public static class Host
    {
        /// <summary>
        /// Runs the plugin in an application domain of its own and returns what the host printed.
        /// </summary>
        public static string Run(string pluginPath, string scenarioJson, HostOptions options, TextWriter echo = null)
        {
            var setup = new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(new Uri(typeof(Host).Assembly.CodeBase).LocalPath),
                ConfigurationFile = pluginPath + ".config"
            };
            // The domain is not unloaded: a plugin's own loop may still run in it, and Mono aborts when a
            // domain is unloaded under a running thread.
            var domain = AppDomain.CreateDomain("plugin", null, setup);
            var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
            return runner.Run(pluginPath, scenarioJson, options, echo != null);
        }
    }
}
