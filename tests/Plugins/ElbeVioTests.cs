/*
 * Tests the plugin that serves a local HTTP API. Serve starts it in the host on a background task,
 * polls the test route until the server answers, posts each order to the GetOrder route and then
 * waits for the host to dispose the plugin. The answers come back in request order, the test
 * route's answer first, together with everything the host printed. The last test checks stopping
 * an unstarted server and a start on a port already in use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brarovo.Tests.Plugins
{
    public class ElbeVioTests
    {
        private const string Plugin = "Brarovo.Front.Api.ElbeVio";

        private static string Dir => AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// The sample is read anew on each call, so every test edits its own copy.
        /// </summary>
        private static JObject SampleOrder() => JObject.Parse(File.ReadAllText(Path.Combine(Dir, "examples", "ElbeVio-order.json")));

        /// <summary>
        /// Starts the plugin in the host, sends the requests once its server answers, and returns the answers
        /// and what the host printed after it disposed the plugin.
        /// </summary>
        private static (List<string> answers, string output, string url) Serve(JObject changes, params JObject[] orders)
        {
            // FreeUrl gives a loopback port that was free when probed; the trailing slash lets
            // route paths be appended directly.
            string url = HostRun.FreeUrl() + "/";
            var scenario = HostRun.Example("ElbeVio");
            // With Replace, an array in changes replaces the example's array whole; an empty
            // discountTypes removes every discount type instead of merging with them.
            scenario.Merge(changes, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
            scenario["settings"]["LocalAPIAddress"] = url;
            // A single 15-second wait keeps the plugin running while the requests are sent; the
            // host run ends only after it.
            scenario["steps"] = new JArray(new JObject { ["do"] = "wait", ["ms"] = 15000 });
            // Running the host on a task leaves this thread free to act as the HTTP client.
            var run = Task.Run(() => HostRun.Plugin(Plugin, scenario));

            var answers = new List<string>();
            var client = new WebClient { Encoding = Encoding.UTF8 };
            // The loop stops at the first answer; the filter lets the WebException escape after
            // 100 failed attempts, about 10 seconds of 100 ms sleeps, so a server that never
            // starts fails the test instead of looping forever.
            for (int attempt = 0; answers.Count == 0; attempt++)
            {
                try
                {
                    answers.Add(client.DownloadString(url + "api/App/Test"));
                }
                catch (WebException) when (attempt < 100)
                {
                    Thread.Sleep(100);
                }
            }
            foreach (var order in orders)
            {
                // Each order body is sent as JSON text.
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                answers.Add(client.UploadString(url + "api/App/GetOrder", order.ToString()));
            }
            // run.Result blocks until the host finishes its wait and disposes the plugin, so the
            // output holds all the lines logged for the orders.
            return (answers, run.Result, url);
        }

        [Fact]
        public void TestRouteAnswersUntilThePluginIsDisposed()
        {
            var (answers, output, url) = Serve(new JObject());

            // The test route answers with a JSON string literal, hence the quotes inside the
            // expected text.
            Assert.Equal("\"Server running\"", answers[0]);
            Assert.Contains("[host] plugin disposed", output);
            // Once the plugin is disposed the same URL no longer answers, so its server stops with
            // it.
            Assert.Throws<WebException>(() => new WebClient().DownloadString(url + "api/App/Test"));
        }

        [Fact]
        public void OrderIsCreatedWithItsItemsModifiersPaymentAndDiscountAndPaid()
        {
            var (answers, output, _) = Serve(new JObject(), SampleOrder());

            // answers[1] is the first order's answer; comparing JObjects ignores key order.
            Assert.Equal(JObject.Parse("{\"OrderId\":\"kiosk-1001\",\"Content\":\"success\",\"Result\":true}"), JObject.Parse(answers[1]));
            Assert.Contains("order #1: origin name 'Kiosk'", output);
            Assert.Contains("order #1: guest 'Мария'", output);
            Assert.Contains("order #1: order type set to 'В зале'", output);
            Assert.Contains("order #1: item 'Бургер' x1 at 350", output);
            Assert.Contains("order #1: primary component 'Пицца' at 500", output);
            Assert.Contains("modifier 'Двойной сыр' x1 at 60 on the compound item", output);
            Assert.Contains("modifier 'Халапеньо' x1 at 40 on the component", output);
            Assert.Contains("modifier 'Соус барбекю' x1 at 30 on the compound item", output);
            // The payment equals 350 + 500 + 60 + 40 + 30 for the items and modifiers, minus the
            // 50 discount, which gives 930.
            Assert.Contains("order #1: external payment 'Evdarex Payment' 930, processed", output);
            Assert.Contains("order #1: discount 'Скидка киоска' 50", output);
            Assert.Contains("order #1 paid: 930 by Evdarex Payment 930", output);
        }

        [Fact]
        public void TakeAwayOrderIsNotPaidWhenClosedOrderIsOffAndUnknownProductOrDiscountFailsWhole()
        {
            var takeAway = SampleOrder();
            takeAway["orderType"] = "takeaway";
            takeAway["items"][0]["quantity"] = 2;
            // With a zero discount this order needs no discount type, although the changes below
            // empty the list.
            takeAway["discount"] = 0;
            var unknown = SampleOrder();
            unknown["id"] = "kiosk-1002";
            unknown["items"][0]["id"] = "999";
            var withoutDiscountType = SampleOrder();

            // ClosedOrder "False" leaves orders unpaid, and the empty discountTypes makes the
            // unchanged sample fail when it adds its discount.
            var changes = new JObject { ["settings"] = new JObject { ["ClosedOrder"] = "False" }, ["discountTypes"] = new JArray() };
            var (answers, output, _) = Serve(changes, takeAway, unknown, withoutDiscountType);

            Assert.Contains("order #1: order type set to 'Самовывоз'", output);
            Assert.Contains("order #1: item 'Бургер' x2 at 350", output);
            Assert.DoesNotContain("paid", output);
            // answers[2] belongs to the order with the unknown product and answers[3] to the
            // unchanged sample.
            Assert.Equal(JObject.Parse("{\"OrderId\":\"kiosk-1002\",\"Content\":\"failed\",\"Result\":false}"), JObject.Parse(answers[2]));
            Assert.Contains("No active product with the number 999", output);
            Assert.Equal(JObject.Parse("{\"OrderId\":\"kiosk-1001\",\"Content\":\"failed\",\"Result\":false}"), JObject.Parse(answers[3]));
            Assert.Contains("Problem with adding discount", output);
            // Only the take-away order appears in the log, as order #1; neither failed order shows
            // up as a second one.
            Assert.DoesNotContain("order #2", output);
        }

        [Fact]
        public void StopBeforeStartEndsQuietlyAndATakenAddressFailsThePluginStart()
        {
            // Stopping a server that never started must end without throwing.
            new Brarovo.Front.Api.ElbeVio.API.HttpServer().Stop();

            string url = HostRun.FreeUrl() + "/";
            // Holding the port with a TcpListener makes the plugin's server unable to listen
            // there, so the host reports a failed start.
            var taken = new System.Net.Sockets.TcpListener(IPAddress.Loopback, new Uri(url).Port);
            taken.Start();
            try
            {
                var scenario = HostRun.Example("ElbeVio");
                scenario["settings"]["LocalAPIAddress"] = url;
                scenario["steps"] = new JArray();

                Assert.Contains("[host] plugin failed to start", HostRun.Plugin(Plugin, scenario));
            }
            finally
            {
                // The port is released even when the assertion fails.
                taken.Stop();
            }
        }
    }
}
