/*
 * Runs the delivery-confirm plugin on the "DeliveryConfirm" example and checks both its start-up
 * validation of the configured order type ids and how it confirms, warns about or leaves new
 * deliveries. Start-up errors are triggered by removing the settings, deactivating order types or
 * naming a non-delivery type. One test uses HostOptions.BusySubmits to make the host refuse the
 * first submit.
 */
using FrontHost;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brarovo.Tests.Plugins
{
    public class DeliveryConfirmTests
    {
        private const string Plugin = "Get.Front.DeliveryConfirm";
        /// <summary>
        /// Id of the delivery whose steps StepsFor keeps in the busy-submit test.
        /// </summary>
        private const string CourierDelivery = "5d7c1e90-0000-4000-8000-000000000001";

        private static JObject Scenario() => HostRun.Example("DeliveryConfirm");

        [Fact]
        public void ShippedEmptyIdsStopThePlugin()
        {
            var scenario = Scenario();
            // Without settings the id is the empty Guid, which the plugin rejects with the message
            // below.
            scenario.Remove("settings");

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("error from DeliveryConfirm Plugin: Некорректное значение Id типа заказа (00000000-0000-0000-0000-000000000000)", output);
            Assert.Contains("plugin asked to shut down", output);
        }

        [Fact]
        public void WithoutActiveDeliveryTypesThePluginStops()
        {
            var scenario = Scenario();
            foreach (var type in scenario["orderTypes"])
            {
                // Only order types whose service type is "Common" stay active, so no active
                // delivery type is left.
                type["isActive"] = (string)type["orderServiceType"] == "Common";
            }

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("Order types not found.", output);
            Assert.Contains("plugin asked to shut down", output);
        }

        [Fact]
        public void IdOfAnOrderTypeThatIsNoDeliveryStopsThePlugin()
        {
            var scenario = Scenario();
            // The expected message names this id's type 'В зале', whose service type the plugin
            // rejects.
            scenario["settings"]["CheckOrderTypeIds"] = new JArray("3b1f4a52-6c0e-4f57-9a57-0d1c2a6e7f03");

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("Некорректный сервисный тип заказа для типа заказа 'В зале'", output);
            Assert.Contains("plugin asked to shut down", output);
        }

        [Fact]
        public void NewDeliveriesOfTheTypesAreConfirmedAndOthersWarnedOrLeft()
        {
            var output = HostRun.Plugin(Plugin, Scenario());

            Assert.Contains("delivery #11: confirmed at", output);
            Assert.Contains("notice from DeliveryConfirm Plugin: Заказ №11 автоматически подтвержден.", output);
            // Order 12 is neither confirmed nor warned, while order 13 is warned about its status
            // and not confirmed.
            Assert.DoesNotContain("delivery #12: confirmed", output);
            Assert.Contains("warning from DeliveryConfirm Plugin: Заказ №13 находится в статусе 'OnWay'", output);
            Assert.DoesNotContain("delivery #13: confirmed", output);
        }

        [Fact]
        public void BusyDeliveryStaysQueuedAndIsConfirmedNextRound()
        {
            // Keeps only this delivery's steps and waits 23 seconds, long enough for a later round
            // after the host refuses the first submit.
            var output = HostRun.Plugin(Plugin, Scenario().StepsFor(23000, CourierDelivery), new HostOptions { BusySubmits = 1 });

            Assert.Contains("error from DeliveryConfirm Plugin: Не удалось подтвердить автоматически заказ №11.", output);
            // Comparing positions checks that the refusal is printed before the confirmation.
            Assert.True(output.IndexOf("submit refused") < output.IndexOf("delivery #11: confirmed at"));
        }
    }
}
