/*
 * Handlers that the plugin subscribes to front events. On a kitchen order change, the handler
 * looks up the base order and, once its bill time is set, maps the whole order and posts it to the
 * backend. On a cheque print, the handler appends a QR code linking to the order's status page
 * under QrUrl. Both handlers catch and log every exception, so nothing propagates back into the
 * notification source.
 */
namespace Get.Front.Plugin.FenbeTo
{
    using System;
    using System.Linq;
    using System.Xml.Linq;
    using System.Collections.Generic;

    using Newtonsoft.Json;

    using Brarovo.Front.Api;
    using Brarovo.Front.Api.Data.Common;
    using Brarovo.Front.Api.Data.Kitchen;
    using Brarovo.Front.Api.Data.Cheques;
    using Brarovo.Framework.Common.Print.Tags.Xml;

    using Get.Front.Plugin.FenbeTo.ApiClient.Models;
    using Get.Front.Plugin.FenbeTo.Properties;

    public static class Observers
    {
        public static void OnOrderChanged(EntityChangedEventArgs<IKitchenOrder> obj)
        {
            try
            {
                var kitchenOrder = obj.Entity;

                // GetOrders() returns only orders that are not deleted. If the base order is not
                // returned, nothing is sent.
                var order = PluginContext.Operations.GetOrders()
                    .Where(o => o.Id == kitchenOrder.BaseOrderId).FirstOrDefault();

                // Changes before the bill time is set are ignored. After that, every kitchen
                // change posts the full current state of the order again.
                if (order == null || order.BillTime == null)
                {
                    return;
                }

                var postOrderReq = Mapper.OrderToPostOrderReq(order);

                // A new client is created per change. PostOrder blocks this handler for up to its
                // 30 second timeout, and its rethrown WebException ends in the catch below.
                var client = new ApiClient.ApiClient();
                client.PostOrder(postOrderReq);
                return;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("OnOrderChanged error" + ex.ToString());
            }
        }

        public static CashCheque OnBillChequePrinting(Guid orderId)
        {
            try
            {
                CashCheque cashCheque = new CashCheque();
                const string CheckStatusRoute = "/status";
                const string QueryKey = "orderId";
                // Example: for a QrUrl of X, the code encodes X/status?orderId= followed by the
                // order guid in hyphenated form. A null QrUrl leaves only the relative part.
                string url = $"{Config.Default.QrUrl}{CheckStatusRoute}?{QueryKey}={orderId}";

                XElement cheque = new XElement("doc");
                var elements = new List<XElement>()
                {
                    new QRCode(url),
                };
                cheque.Add(elements.ToArray());
                // AfterCheque places the QR document after the printed cheque body.
                cashCheque.AfterCheque = cheque;

                return cashCheque;
            }
            catch (Exception ex)
            {
                PluginContext.Log.Error("OnBillChequePrinting error " + ex.ToString());
                return null;
            }
        }
    }
}
