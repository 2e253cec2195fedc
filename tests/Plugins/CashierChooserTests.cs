/*
 * Checks the cashier-chooser plugin by running its assembly in the host on the "CashierChooser"
 * example scenario and asserting on the text the host prints. Each test builds a fresh scenario
 * and changes only its settings, answers or steps, so no change leaks into another test. Cashiers
 * pulls the printed cashier names out of that text in print order, so a test can compare the whole
 * sequence at once.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brarovo.Tests.Plugins
{
    public class CashierChooserTests
    {
        private const string Plugin = "Get.Plugin.CashierChooser";

        private static JObject Scenario() => HostRun.Example("CashierChooser");

        /// <summary>
        /// Each "cheque printed, cashier:" line yields one trimmed name, in output order; three
        /// printed cheques give a three-element array.
        /// </summary>
        private static string[] Cashiers(string output) =>
            Regex.Matches(output, "cheque printed, cashier: (.+)").Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToArray();

        [Fact]
        public void StartsWithCashiersAndRegistersItsChequeTaskProcessor()
        {
            var scenario = Scenario();
            // With an empty step list the plugin only starts, so only its start-up lines can
            // appear in the output.
            scenario["steps"] = new JArray();

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("cheque task processor registered", output);
            Assert.Contains("notice from CashierChooser: Плагин успешно запущен!", output);
        }

        [Fact]
        public void EmptySettingOrNoMatchingUserStopsThePlugin()
        {
            var empty = Scenario();
            // An empty Cashier array and an array whose only id "99" matches no user lead to two
            // different start-up errors, checked separately below.
            empty["settings"] = new JObject { ["Cashier"] = new JArray() };
            var noMatch = Scenario();
            noMatch["settings"] = new JObject { ["Cashier"] = new JArray("99") };

            var emptyOutput = HostRun.Plugin(Plugin, empty);
            var noMatchOutput = HostRun.Plugin(Plugin, noMatch);

            Assert.Contains("error from CashierChooser: Неверные настройки конфигурационного файла", emptyOutput);
            Assert.Contains("plugin asked to shut down", emptyOutput);
            Assert.Contains("error from CashierChooser: Не удалось найти кассира для печати чека.", noMatchOutput);
            Assert.Contains("plugin asked to shut down", noMatchOutput);
            // For the no-match case this shows the plugin stops before it registers its cheque
            // processor.
            Assert.DoesNotContain("processor registered", noMatchOutput);
        }

        [Fact]
        public void ChosenCashierIsPrintedUntilTheSessionClosesAndCashiersAreNotAsked()
        {
            var output = HostRun.Plugin(Plugin, Scenario());

            // Assert.Single proves the chooser listing both cashiers is shown exactly once in the
            // whole run, so later orders reuse the choice.
            Assert.Single(Regex.Matches(output, "chooser 'Выберите кассира для печати' \\[Анна Кассирова, Борис Кассиров\\]").Cast<Match>());
            Assert.Contains("notice from CashierChooser: Выбран кассир Анна Кассирова. Заказ 21", output);
            Assert.Contains("Previously selected cashier: Анна Кассирова", output);
            Assert.Contains("The selection window will not be displayed.", output);
            // The names must match the example's cheques in this exact order, including the cheque
            // printed under another name between the two for the chosen cashier.
            Assert.Equal(new[] { "Анна Кассирова", "Олег Официантов", "Анна Кассирова" }, Cashiers(output));
        }

        [Fact]
        public void CancelledChooserShowsErrorAndAsksAgainOnTheNextOrder()
        {
            var scenario = Scenario();
            // The null first answer cancels the chooser for order 21; the second answer picks the
            // other cashier for order 22.
            scenario["answers"] = new JArray(JValue.CreateNull(), "Борис Кассиров");

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("error from CashierChooser: Кассир не выбран для заказа 21", output);
            Assert.Contains("notice from CashierChooser: Выбран кассир Борис Кассиров. Заказ 22", output);
            // A cancelled choice assigns no cashier, so the first cheque is still printed under
            // the other name.
            Assert.Equal("Олег Официантов", Cashiers(output)[0]);
        }

        [Fact]
        public void OrderWhoseEditScreenNeverOpensIsLeftAndTheNextOrderIsAsked()
        {
            var scenario = Scenario();
            var steps = (JArray)scenario["steps"];
            // Keeps step 0, waits 11 seconds without opening the edit screen, then replays steps 7
            // and 8 and waits 3 seconds; the indices refer to the example file's step order, so
            // reordering that file changes what this test runs.
            scenario["steps"] = new JArray(steps[0], new JObject { ["do"] = "wait", ["ms"] = 11000 }, steps[7], steps[8], new JObject { ["do"] = "wait", ["ms"] = 3000 });

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("The order editing screen was not opened. Order number 21", output);
            Assert.Contains("notice from CashierChooser: Выбран кассир Анна Кассирова. Заказ 22", output);
        }
    }
}
