/*
 * Runs the loyalty plugin on chosen steps of the "Troyka" example and checks its registrations,
 * balance display, earning, paying and refunding of points, and the rows it keeps in an SQLite
 * file. Scenario picks steps by index into the example's list. Records opens the file whose path
 * the plugin logs and returns each BonusItem row as one text line, so tests can compare stored
 * state after a run.
 */
using System.Linq;
using System.Text.RegularExpressions;
using FrontHost;
using Mono.Data.Sqlite;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Brarovo.Tests.Plugins
{
    public class TroykaTests
    {
        private const string Plugin = "Brarovo.Front.Api.TroykaPlugin";
        private const string EarningOrder = "b0b0b0b0-0000-4000-8000-000000000041";

        private static JObject Scenario(params int[] steps)
        {
            var scenario = HostRun.Example("Troyka");
            var all = (JArray)scenario["steps"];
            // Steps run in the order given; with no indices the scenario has no steps and only
            // start-up runs.
            scenario["steps"] = new JArray(steps.Select(i => all[i]));
            // The example's first answer belongs to step 0, so it is dropped when step 0 is not
            // chosen, keeping the other answers in line with their steps.
            if (!steps.Contains(0))
            {
                ((JArray)scenario["answers"]).RemoveAt(0);
            }
            return scenario;
        }

        /// <summary>The rows of the plugin's .sdf file, whose path the plugin logs.</summary>
        private static string[] Records(string output)
        {
            // The path is taken from the first INFO log line that ends in OrdersWithInfo.sdf.
            string path = Regex.Match(output, @"\[log\] INFO (\S+OrdersWithInfo\.sdf)").Groups[1].Value;
            using (var connection = new SqliteConnection("Data Source=" + path))
            {
                connection.Open();
                // The last column is a 0 or 1 telling whether a transaction id is stored.
                var command = new SqliteCommand("SELECT Card, Sum, IsProcessed, TransactionId IS NOT NULL FROM BonusItem", connection);
                using (var reader = command.ExecuteReader())
                {
                    // Each row reads "card sum processed hasTransaction"; with the 0.## format a
                    // sum of 50.00 prints as "50" and zero as "0", e.g. "1234567890 0 True 1".
                    return reader.Cast<System.Data.IDataRecord>().Select(r => $"{r[0]} {r.GetDecimal(1):0.##} {r[2]} {r[3]}").ToArray();
                }
            }
        }

        [Fact]
        public void StartsWithItsPaymentSystemButtonAndWatchers()
        {
            var output = HostRun.Plugin(Plugin, Scenario());

            Assert.Contains("payment system 'Troika' registered", output);
            Assert.Contains("button 'Тройка город - Показать баланс' added", output);
            Assert.DoesNotContain("shut down", output);
        }

        [Theory]
        [InlineData("LicenseRestriction")]
        [InlineData("PaymentSystemRegistration")]
        public void RefusedRegistrationShutsThePluginDown(string refusal)
        {
            // Either kind of refused registration must stop the plugin with "Not inited" before
            // any button is added.
            var output = HostRun.Plugin(Plugin, Scenario(0), new HostOptions { RefuseRegistration = refusal });

            Assert.Contains("plugin asked to shut down: Not inited", output);
            Assert.DoesNotContain("button", output);
        }

        [Fact]
        public void BalanceButtonReadsTheCardFromTrack2AndShowsAndPrintsTheBalance()
        {
            var scenario = Scenario(0);
            // The answer supplies track 2, and the card number shown is its part before the "=".
            scenario["answers"] = new JArray(new JObject { ["track2"] = "1234567890=2512" });

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("Track 2 is 1234567890=2512", output);
            Assert.Contains("notice from Тройка город: Карта 1234567890\r\nБаланс: 0.00 баллов\r\nКарта активна", output);
            Assert.Contains("<left>Доступно к списанию 0.00</left>", output);
            // The expected cheque text mixes "\r\n" and "\n", so it must match exactly.
            Assert.Contains("Cheque\r\nТройка город\nКарта 1234567890", output);
        }

        [Fact]
        public void CashChequeEarnsPointsAndMarksTheRecordProcessed()
        {
            var output = HostRun.Plugin(Plugin, Scenario(1, 2, 3));

            Assert.Contains("question 'Доступно для списания 0 бонусов': no", output);
            Assert.Contains("order #41: discount 'Troika-charge'", output);
            Assert.Contains("Это было начисление. Запрос не отправляем!", output);
            Assert.Contains("printed after the cheque: <doc>", output);
            Assert.Contains("<left>Списано 0.00, начислено 50.00</left>", output);
            // The run leaves one row, marked processed and holding a transaction id.
            Assert.Equal(new[] { "1234567890 0 True 1" }, Records(output));
        }

        [Fact]
        public void CompoundItemsAreSentByNumberAndAReturnedEarningSendsNoRefund()
        {
            var scenario = Scenario(1, 2, 3);
            // Adds product 301 at 300, an item whose primary and secondary components are both
            // 301, and a payment return step for the earning order.
            scenario["products"].Last.AddAfterSelf(new JObject { ["number"] = "301", ["name"] = "Пицца", ["price"] = 300 });
            ((JArray)scenario["orders"][0]["items"]).Add(new JObject { ["primary"] = "301", ["secondary"] = "301" });
            ((JArray)scenario["steps"]).Add(new JObject { ["do"] = "returnPayment", ["id"] = EarningOrder });

            var output = HostRun.Plugin(Plugin, scenario);

            // The compound item is sent as two lines, one per component, each at 300.
            Assert.Equal(2, Regex.Matches(output, "Артикул: 301. Количество: 1. Сумма: 300").Count);
            Assert.Contains("Это было начисление. Возврат не отправляем!", output);
            Assert.DoesNotContain("Возвращено", output);
        }

        [Fact]
        public void ChangeOfACashAndPointsPaymentLeavesThePointsPartOut()
        {
            var scenario = Scenario(1, 2, 3, 4, 5);
            // Order 42 gets a single payment of 400 of this type, and a cash cheque step for it is
            // added.
            scenario["orders"][1]["payments"] = new JArray(new JObject { ["type"] = "7c0d0a31-1b2e-4c3d-8e4f-5a6b7c8d9e01", ["sum"] = 400 });
            ((JArray)scenario["steps"]).Add(new JObject { ["do"] = "cashCheque", ["id"] = "b0b0b0b0-0000-4000-8000-000000000042" });

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("Оплачено наличными: 300, картой: 0, бонусами: 50.", output);
            Assert.Contains("<left>Списано 0.00, начислено 30.00</left>", output);
        }

        [Fact]
        public void PointsArePaidWithinTheLimitAndReturned()
        {
            var output = HostRun.Plugin(Plugin, Scenario(1, 2, 3, 4, 5, 6));

            Assert.Contains("order #42: payment 'Тройка' sum set to 50 (from 0 to 50)", output);
            Assert.Contains("<left>Списано 50.00, начислено 0.00</left>", output);
            Assert.Contains("<left>Возвращено 50.00, отменено начисление 0.00</left>", output);
            // Contains on the array checks that one row holds 50 points, unprocessed and without a
            // transaction id.
            Assert.Contains("1234567890 50 False 0", Records(output));
        }

        [Fact]
        public void RefusedSmsCodeIsAskedAgainAndItsLeadingZeroIsKept()
        {
            var scenario = Scenario(1, 2, 3, 4, 5);
            // With AuthRequired the plugin asks for an SMS code before paying with points.
            scenario["settings"] = new JObject { ["AuthRequired"] = "True" };
            var answers = (JArray)scenario["answers"];
            // Both card answers become a number ending in 0789, the same digits as the code
            // accepted below; the first code, 1111, is refused and asked again.
            answers[0]["numericString"] = answers[2]["numericString"] = "1234560789";
            answers.Add(new JObject { ["numericString"] = "1111" });
            answers.Add(new JObject { ["numericString"] = "0789" });

            var output = HostRun.Plugin(Plugin, scenario);

            Assert.Contains("error from Troika: Неверный код подтверждения", output);
            // The logged answer keeps "0789" as a string, leading zero included.
            Assert.Contains("input 'Введите код из смс': {\"numericString\":\"0789\"}", output);
            Assert.Contains("<left>Списано 50.00, начислено 0.00</left>", output);
        }

        [Fact]
        public void DeletedOrderRefundsEarnedPointsAndAnUnprocessedRecordIsJustRemoved()
        {
            // One run earns points before the order is deleted; the other deletes an order whose
            // record was never processed.
            var earned = HostRun.Plugin(Plugin, Scenario(1, 2, 3, 7, 8));
            var unprocessed = HostRun.Plugin(Plugin, Scenario(1, 7, 8));

            Assert.Contains("Возвращено 0.00, отменено начисление 50.00", earned);
            Assert.Empty(Records(earned));
            Assert.DoesNotContain("Возврат начисления бонусов", unprocessed);
            // Both runs leave no rows, but only the earning run sends an earning refund.
            Assert.Empty(Records(unprocessed));
        }
    }
}
