/*
 * Sends one order snapshot to the backend as JSON by a blocking HTTP POST, and logs both the
 * request, with the card number masked, and the response. The URL is the BackUrl setting with the
 * fixed route /api/postback/ appended. For example, a BackUrl of X gives X/api/postback/, so a
 * BackUrl with a trailing slash produces a double slash. Web failures are logged and then passed
 * on to the caller.
 */
namespace Get.Front.Plugin.FenbeTo.ApiClient
{
    using System;
    using System.Text;

    using Get.Front.Plugin.FenbeTo.ApiClient.Models;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    using Get.Front.Plugin.FenbeTo.Properties;

    using Brarovo.Front.Api;
    using System.Net;
    using System.IO;

    public class ApiClient
    {
        public void PostOrder(PostOrderReq postOrderReq)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(new Uri(Config.Default.BackUrl + "/api/postback/"));

                req.Method = "POST";
                // Timeout is in milliseconds, so 30 * 1000 allows 30 seconds for getting the
                // request stream and for getting the response.
                req.Timeout = 30 * 1000;
                req.ContentType = "application/json";

                PluginContext.Log.Info($"Sent " + req.Method + " Login request to url: " +
                                       $"\n{req.RequestUri}");
                // The payload is logged with the card number masked; a null payload is logged and
                // posted as it is.
                var json = JsonConvert.SerializeObject(postOrderReq);
                var loggedJson = JToken.Parse(json);
                if (loggedJson is JObject)
                {
                    loggedJson["cardNumber"] = "***";
                }
                PluginContext.Log.Info("Request: \n" + loggedJson.ToString(Formatting.None));
                // The unmasked JSON string is what goes on the wire; only the logged copy hides
                // the card number.
                var postBytes = Encoding.UTF8.GetBytes(json);

                using (Stream requestStream = req.GetRequestStream())
                {
                    requestStream.Write(postBytes, 0, postBytes.Length);
                }

                // GetResponse throws WebException for error status codes such as 404 or 500, so
                // the body below is logged only for successful responses.
                using (var resp = (HttpWebResponse)req.GetResponse())
                {
                    var body = new StreamReader(resp.GetResponseStream()).ReadToEnd();
                    PluginContext.Log.Info($"Response: " + $"Status code {resp.StatusCode}" +
                                           $"\n{body}");
                }
            }
            catch (WebException ex)
            {
                // Only WebException is logged here before being rethrown; other failures, such as
                // an invalid BackUrl, reach the caller without being logged here.
                PluginContext.Log.Error($"{ex}");
                throw ex;
            }
        }
    }
}
