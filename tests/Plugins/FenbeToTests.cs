/*
 * Runs the plugin that posts billed kitchen orders to a back-end at BackUrl and adds a QR code to
 * cash cheques. Each scenario gets its own free loopback BackUrl; tests that read the posted
 * bodies serve it with PostbackServer, the others leave nothing listening there. StepsFor trims
 * the example's steps to the orders under test and sets how long the run lasts.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brarovo.Tests.Plugins
{
    public class FenbeToTests
    {
        private const string Plugin = "Get.Front.Plugin.FenbeTo";
        /// <summary>
        /// The two kitchen orders differ in whether they carry a bill time, which decides whether
        /// the plugin posts them.
        /// </summary>
        private const string BilledKitchenOrder = "e0e0e0e0-0000-4000-8000-000000000031";
        private const string UnbilledKitchenOrder = "e0e0e0e0-0000-4000-8000-000000000032";

        private static JObject Scenario(string backUrl)
        {
            var scenario = HostRun.Example("FenbeTo");
            // A separate address per scenario keeps tests from receiving each other's posts.
            scenario["settings"]["BackUrl"] = backUrl;
            return scenario;
        }

        [Fact]
        public void StartsWithItsNoticeAndWithoutQrUrlShowsItsError()
        {
            // StepsFor(0) with no ids keeps no steps and waits 0 ms, so only start-up runs.
            var started = HostRun.Plugin(Plugin, Scenario(HostRun.FreeUrl()).StepsFor(0));
            var scenario = Scenario(HostRun.FreeUrl()).StepsFor(0);
            // A null QrUrl makes the plugin show its URL error at start-up.
            scenario["settings"]["QrUrl"] = null;
            var withoutQrUrl = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("DepartmentId: d0d0d0d0-0000-4000-8000-000000000001", started);
            Assert.Contains("Плагин успешно запущен!", started);
            Assert.Contains("Проверьте правильность URL в конфигурационном файле", withoutQrUrl);
        }

        [Fact]
        public void BilledOrderIsPostedWithItsKitchenStates()
        {
            string url = HostRun.FreeUrl();
            using (var backend = new PostbackServer.PostbackServer(url + "/"))
            {
                var output = HostRun.Plugin(Plugin, Scenario(url).StepsFor(5000, BilledKitchenOrder));

                // Single fails unless exactly one body was posted.
                var body = JObject.Parse(backend.Bodies.Single());
                Assert.Equal("7001", (string)body["cardNumber"]);
                // The card number is posted in full, but the logged body masks it as "***" and
                // never shows the digits.
                Assert.Contains("\"cardNumber\":\"***\"", output);
                Assert.DoesNotContain("7001", output);
                Assert.Equal(31, (int)body["orderNumber"]);
                Assert.Equal("90909090-0000-4000-8000-000000000001", (string)body["groupId"]);
                var items = body["items"].Select(i => $"{i["name"]}:{i["cookingState"]}:{i["type"]}");
                // Items are compared in order as name, cooking state and type.
                Assert.Equal(new[] { "Бургер:2:food", "Кола:3:drink", "Пицца Маргарита:1:food", "Пицца Пепперони:1:food" }, items);
            }
        }

        [Fact]
        public void BilledOrderWithNothingForTheKitchenIsPostedAsNull()
        {
            string url = HostRun.FreeUrl();
            using (var backend = new PostbackServer.PostbackServer(url + "/"))
            {
                var scenario = Scenario(url).StepsFor(5000, BilledKitchenOrder);
                // With no kitchen items the plugin posts the JSON literal null instead of an
                // order, and logs no error.
                scenario["kitchenOrders"][0]["items"] = new JArray();
                var output = HostRun.Plugin(Plugin, scenario);

                Assert.Equal("null", backend.Bodies.Single());
                Assert.DoesNotContain("OnOrderChanged error", output);
            }
        }

        [Fact]
        public void OrderWithoutBillTimeIsNotPostedAndAFailedPostIsOnlyLogged()
        {
            string url = HostRun.FreeUrl();
            using (var backend = new PostbackServer.PostbackServer(url + "/"))
            {
                // The unbilled order gets a 1-second run and must post nothing.
                HostRun.Plugin(Plugin, Scenario(url).StepsFor(1000, UnbilledKitchenOrder));

                Assert.Empty(backend.Bodies);
            }
            // Nothing listens at this BackUrl, so the post fails; the failure only goes to the log
            // and is not shown as a message.
            var output = HostRun.Plugin(Plugin, Scenario(HostRun.FreeUrl()).StepsFor(5000, BilledKitchenOrder));

            Assert.Contains("[log] ERROR OnOrderChanged error", output);
            Assert.DoesNotContain("[message] error", output);
        }

        [Fact]
        public void CashChequeGetsTheQrCodeOfTheOrderStatusPage()
        {
            // The expected QR text ends with the cheque's order id as the orderId query parameter.
            var output = HostRun.Plugin(Plugin, Scenario(HostRun.FreeUrl()).StepsFor(0, "f0f0f0f0-0000-4000-8000-000000000031"));

            Assert.Contains("<qrcode>https://qr.service.example/status?orderId=f0f0f0f0-0000-4000-8000-000000000031</qrcode>", output);
        }
    }
}
