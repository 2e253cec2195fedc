// Stand-in for UseWebApi of Microsoft.AspNet.WebApi.Owin (not available here): the application is
// ASP.NET Web API's own HttpServer over the given configuration.
using System.Web.Http;

namespace Owin
{
    public static class WebApiAppBuilderExtensions
    {
        internal const string HandlerKey = "webapi.handler";

        public static IAppBuilder UseWebApi(this IAppBuilder builder, HttpConfiguration configuration)
        {
            builder.Properties[HandlerKey] = new HttpServer(configuration);
            return builder;
        }
    }
}
