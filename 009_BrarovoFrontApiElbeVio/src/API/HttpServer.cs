/*
 * Hosts the Web API inside the plugin process through OWIN self-hosting. The constructor prepares
 * a long-running task and publishes the ConvertOrderToiiko singleton in a static field that
 * AppController reads, so an HttpServer must exist before any request arrives. Start runs that
 * task, which opens the host at the configured address, and blocks until it finishes. Stop
 * cancels, waits, then disposes the host and the task. Startup supplies the route table that maps
 * requests onto controller actions.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Owin.Hosting;
using Owin;
using System.Web.Http;
using Brarovo.Front.Api.ElbeVio.Properties;

namespace Brarovo.Front.Api.ElbeVio.API
{
    public class HttpServer
    {
        private IDisposable _webApiHost;
        private readonly Task _task;
        private readonly CancellationTokenSource _ctsSelfHostTask;

        public static ConvertOrderToiiko  OrderFromAppManager;

        public HttpServer()
        {
            _ctsSelfHostTask = new CancellationTokenSource();
            _task = new Task(Action, _ctsSelfHostTask.Token, TaskCreationOptions.LongRunning);
            OrderFromAppManager = ConvertOrderToiiko.Instance();
        }

        public void Start()
        {
            _task.Start();
            Console.WriteLine("Starting HttpServer...");
            // A server that cannot start fails its caller.
            _task.Wait();
        }

        public void Stop()
        {
            _ctsSelfHostTask?.Cancel();
            // The start task is finished first, so the host it creates is the one disposed; a task
            // that never started is cancelled by the token.
            try
            {
                _task.Wait();
            }
            catch (AggregateException)
            {
            }
            _webApiHost?.Dispose();
            _task.Dispose();
            Console.WriteLine("HttpServer stopped");
        }

        private void Action()
        {
            try
            {
                // The handle returned here keeps the host listening until Stop disposes it.
                _webApiHost = WebApp.Start<Startup>(url: Settings.Default.LocalAPIAddress.ToString());
                Console.WriteLine("Server running... ");
            }
            catch (Exception e)
            {
                Console.WriteLine(string.Format("EX in starting server : {0}, {1}", e.Message, e.InnerException));
                // Rethrowing faults the task, so the Wait in Start throws an AggregateException
                // wrapping this exception.
                throw;
            }
        }
    }

    public class Startup
    {
        public void Configuration(IAppBuilder appBuilder)
        {
            var config = new HttpConfiguration();
            // With this template, AppController's actions are reached by name, for example
            // api/App/GetOrder under the configured address, and the id segment is optional.
            config.Routes.MapHttpRoute(
                name: "DefaultApi",
                routeTemplate: "api/{controller}/{action}/{id}",
                defaults: new { id = RouteParameter.Optional }
            );
            appBuilder.UseWebApi(config);
        }
    }
}
