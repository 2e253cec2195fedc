// Stand-in for Microsoft.Owin.Hosting's WebApp (not available here): runs the Startup class's
// configuration and serves its application at the url through HttpListener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using Owin;

namespace Microsoft.Owin.Hosting
{
    /// <summary>
    /// Calls the Startup's Configuration with a dictionary-backed builder, then serves through
    /// HttpListener the handler that UseWebApi left in it, one thread-pool item per request, until
    /// Dispose stops the listener. Katana's WebApp runs whatever OWIN middleware the Startup
    /// registers, but only a Web API handler is served here, and a Startup that never calls
    /// UseWebApi makes Start throw KeyNotFoundException.
    /// </summary>
    public static class WebApp
    {
        public static IDisposable Start<TStartup>(string url)
        {
            var builder = new AppBuilder();
            typeof(TStartup).GetMethod("Configuration").Invoke(Activator.CreateInstance<TStartup>(), new object[] { builder });
            return new SelfHost(url, (HttpMessageHandler)builder.Properties[WebApiAppBuilderExtensions.HandlerKey]);
        }

        private sealed class AppBuilder : IAppBuilder
        {
            public IDictionary<string, object> Properties { get; } = new Dictionary<string, object>();
        }

        private sealed class SelfHost : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();
            private readonly HttpMessageInvoker application;

            public SelfHost(string url, HttpMessageHandler handler)
            {
                application = new HttpMessageInvoker(handler);
                listener.Prefixes.Add(url);
                listener.Start();
                new Thread(Serve) { IsBackground = true }.Start();
            }

            private void Serve()
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        ThreadPool.QueueUserWorkItem(_ => Answer(context));
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                }
            }

            private void Answer(HttpListenerContext context)
            {
                var request = new HttpRequestMessage(new HttpMethod(context.Request.HttpMethod), context.Request.Url);
                var body = new MemoryStream();
                context.Request.InputStream.CopyTo(body);
                request.Content = new ByteArrayContent(body.ToArray());
                foreach (string name in context.Request.Headers)
                {
                    if (!request.Headers.TryAddWithoutValidation(name, context.Request.Headers.GetValues(name)))
                    {
                        request.Content.Headers.TryAddWithoutValidation(name, context.Request.Headers.GetValues(name));
                    }
                }
                using (var response = application.SendAsync(request, CancellationToken.None).Result)
                {
                    context.Response.StatusCode = (int)response.StatusCode;
                    var headers = response.Content?.Headers.Concat(response.Headers) ?? response.Headers;
                    foreach (var header in headers.Where(h => h.Key != "Content-Length"))
                    {
                        context.Response.Headers[header.Key] = string.Join(", ", header.Value);
                    }
                    var content = response.Content?.ReadAsByteArrayAsync().Result ?? new byte[0];
                    context.Response.ContentLength64 = content.Length;
                    context.Response.OutputStream.Write(content, 0, content.Length);
                    context.Response.Close();
                }
            }

            public void Dispose()
            {
                listener.Stop();
                application.Dispose();
            }
        }
    }
}
