/*
 * Runs the plugin that sets order types on new orders paid externally, using the
 * "OrderTypeChanger" example. Tests cover its start-up checks of the configured type ids, the
 * types it sets on courier and pickup orders, the orders it must leave alone and its retries when
 * the host refuses submits. HostOptions.BusySubmits sets how many submits the host refuses before
 * one succeeds.
 */
using FrontHost;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brarovo.Tests.Plugins
{
    public class OrderTypeChangerTests
    {
        private const string Plugin = "Get.Plugin.OrderTypeChanger";
        /// <summary>
        /// Each id names one example order by the case it stands for in the tests below.
        /// </summary>
        private const string CourierOrder = "0e2b8f4c-0000-4000-8000-000000000001";
        private const string PickupOrder = "0e2b8f4c-0000-4000-8000-000000000002";
        private const string CashOrder = "0e2b8f4c-0000-4000-8000-000000000003";
        private const string AlreadyTypedOrder = "0e2b8f4c-0000-4000-8000-000000000004";
        private const string MarkedOrder = "0e2b8f4c-0000-4000-8000-000000000005";

        private static JObject Scenario() => HostRun.Example("OrderTypeChanger");

        [Fact]
        public void StartsWithBothTypesAndLogsTheActiveOnes()
        {
            // StepsFor(0) keeps no steps, so only start-up runs; the log lists the active types by
            // name.
            var output = HostRun.Plugin(Plugin, Scenario().StepsFor(0));

            Assert.Contains("Name: 'Доставка агрегатора'", output);
            Assert.Contains("notice from OrderTypeChanger: Плагин успешно запущен!", output);
            Assert.DoesNotContain("shut down", output);
        }

        [Fact]
        public void EmptyIdStopsThePlugin()
        {
            var scenario = Scenario();
            // The settings hold only an empty pickup type id, which the plugin rejects before
            // touching any order.
            scenario["settings"] = new JObject { ["PickupOrderTypeId"] = "00000000-0000-0000-0000-000000000000" };

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("error from OrderTypeChanger: Неверныe настройки конфигурационного файла", output);
            Assert.Contains("plugin asked to shut down", output);
            Assert.DoesNotContain("order type set", output);
        }

        [Fact]
        public void IdOfAnotherServiceTypeStopsThePlugin()
        {
            var scenario = Scenario();
            // The assertions expect this id to be rejected as an order type id, stopping the
            // plugin at start-up.
            scenario["settings"] = new JObject { ["DeliveryOrderTypeId"] = "e4029795-5fd2-456d-afc6-e6dc78940551" };

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("Неверный id [e4029795-5fd2-456d-afc6-e6dc78940551] типа заказа", output);
            Assert.Contains("Не удалось запустить плагин OrderTypeChanger", output);
            Assert.Contains("plugin asked to shut down", output);
        }

        [Fact]
        public void NewExternallyPaidOrdersGetTheConfiguredTypes()
        {
            // Four seconds are enough for both orders to get their types.
            var output = HostRun.Plugin(Plugin, Scenario().StepsFor(4000, CourierOrder, PickupOrder));

            Assert.Contains("order #1: order type set to 'Доставка курьером'", output);
            Assert.Contains("order #2: order type set to 'Самовывоз'", output);
        }

        [Fact]
        public void OrdersWithoutExternalPaymentOfTheTypeOrWithMarkedGoodsAreLeftAlone()
        {
            // None of these three orders gets a type; the order with marked goods is also named in
            // the log.
            var output = HostRun.Plugin(Plugin, Scenario().StepsFor(3000, CashOrder, AlreadyTypedOrder, MarkedOrder));

            Assert.DoesNotContain("order type set", output);
            Assert.Contains("products subject to mandatory labeling", output);
        }

        [Fact]
        public void BusyOrderIsTriedAgain()
        {
            // After two refused submits the third succeeds within the 5-second run, and no error
            // is shown.
            var output = HostRun.Plugin(Plugin, Scenario().StepsFor(5000, CourierOrder), new HostOptions { BusySubmits = 2 });

            Assert.Contains("order #1: order type set to 'Доставка курьером'", output);
            Assert.DoesNotContain("Не удалось изменить тип заказа", output);
        }

        [Fact]
        public void TenthFailedAttemptShowsTheError()
        {
            // Ten refused submits within a 13-second run make the plugin give up on order 1 and
            // show its error, so no type is ever set.
            var output = HostRun.Plugin(Plugin, Scenario().StepsFor(13000, CourierOrder), new HostOptions { BusySubmits = 10 });

            Assert.Contains("error from OrderTypeChanger: Не удалось изменить тип заказа №1", output);
            Assert.DoesNotContain("order type set", output);
        }
    }
}
