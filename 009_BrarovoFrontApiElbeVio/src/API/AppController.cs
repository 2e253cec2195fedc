/*
 * Exposes order intake over HTTP. A GET action returns a fixed status string, and a POST action
 * passes the body-bound order to the shared ConvertOrderToiiko instance that HttpServer publishes.
 */
using System;
using System.Web.Http;

namespace Brarovo.Front.Api.ElbeVio.API
{
    public class AppController : ApiController
    {
        public AppController() { }

        [HttpGet]
        public String Test()
        {
            return "Server running";
        }

        [HttpPost]
        public OrderFromAppResult GetOrder([FromBody] OrderObject orderObjectFromApp)
        {
            PluginContext.Log.Info("Get order object from the kiosk");
            try
            {
                return HttpServer.OrderFromAppManager.CreateOrder(orderObjectFromApp);
            }
            catch (Exception e)
            {
                // Any exception that escapes CreateOrder becomes a failed result carrying the
                // exception message and no order id.
                return new OrderFromAppResult()
                {
                    Content = e.Message,
                    OrderId = null,
                    Result = false
                };
            }
        }
    }
}
