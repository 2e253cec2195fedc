// Stand-in for the loyalty-points server behind winpcxLib: an in-process ledger of card balances that
// answers each request from what it was sent. A card starts with no points; a sale paid in cash or by
// card earns a tenth of that sum, points paid with are spent, and a refund gives back what a
// transaction spent and takes back what it earned.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace winpcxLib
{
    internal static class Ledger
    {
        public const int Ok = 0;
        public const int NotInitialized = -10;
        public const int InvalidCard = -11;
        public const int NotEnoughPoints = -20;
        public const int UnknownTransaction = -30;
        public const int WrongToken = -391;

        private const decimal EarnRate = 0.1m;

        private static readonly Dictionary<string, decimal> balances = new Dictionary<string, decimal>();
        private static readonly Dictionary<string, Posting> transactions = new Dictionary<string, Posting>();
        private static readonly Dictionary<string, string> tokens = new Dictionary<string, string>();

        private sealed class Posting
        {
            public string Card;
            public decimal Earned;
        }

        public static string ErrorMessage(int status)
        {
            switch (status)
            {
                case Ok: return "Успешно";
                case NotInitialized: return "Клиент не инициализирован";
                case InvalidCard: return "Неверный номер карты";
                case NotEnoughPoints: return "Недостаточно баллов";
                case UnknownTransaction: return "Транзакция не найдена";
                case WrongToken: return "Неверный код подтверждения";
                default: return "Неизвестная ошибка " + status;
            }
        }

        /// <summary>The confirmation code sent to the card holder: the last four digits of the card.</summary>
        public static int IssueToken(AuthRequest request, TokenResponse response)
        {
            lock (balances)
            {
                if (!IsCard(request.ClientID))
                {
                    return InvalidCard;
                }
                tokens[request.Authentication.PurchaseId] = request.ClientID.Substring(request.ClientID.Length - 4);
                response.ValidThrough = DateTime.Now.AddMinutes(5).ToString("s");
                return Ok;
            }
        }

        public static int Balance(InfoRequest request, AuthResponse response)
        {
            lock (balances)
            {
                if (!IsCard(request.ClientID))
                {
                    return InvalidCard;
                }
                decimal balance = BalanceOf(request.ClientID);
                decimal max = request.Cheque.Count == 0 ? balance : Math.Min(balance, request.Cheque.Sum(i => Minor(i.Amount)));
                response.MaxChequePoints = ((int)(max * 100)).ToString(CultureInfo.InvariantCulture);
                response.MinChequePoints = "0";
                response.ChequeMessage = Slip(request.ClientID, "Доступно к списанию " + Points(max));
                return Ok;
            }
        }

        public static int Authorize(AuthRequest request, AuthResponse response)
        {
            lock (balances)
            {
                if (!IsCard(request.ClientID))
                {
                    return InvalidCard;
                }
                string purchase = request.Authentication.PurchaseId;
                if (purchase != null && tokens.TryGetValue(purchase, out string token) && token != request.Authentication.Token)
                {
                    return WrongToken;
                }
                decimal spent = Paid(request.Payment, "P");
                decimal earned = Math.Round((Paid(request.Payment, "C") + Paid(request.Payment, "I")) * EarnRate, 2);
                if (spent > BalanceOf(request.ClientID))
                {
                    return NotEnoughPoints;
                }
                balances[request.ClientID] = BalanceOf(request.ClientID) - spent + earned;
                response.Transaction.ID = Post(request.ClientID, earned);
                response.Transaction.DateTime = DateTime.Now;
                response.ChequeMessage = Slip(request.ClientID, $"Списано {Points(spent)}, начислено {Points(earned)}");
                return Ok;
            }
        }

        public static int Refund(winpcxRefundRequest request, winpcxRefundResponse response)
        {
            lock (balances)
            {
                if (!IsCard(request.ClientID))
                {
                    return InvalidCard;
                }
                if (request.OrigID == null || !transactions.TryGetValue(request.OrigID, out Posting original) || original.Card != request.ClientID)
                {
                    return UnknownTransaction;
                }
                decimal returned = Paid(request.Payment, "P");
                decimal cancelled = Paid(request.Payment, "C") + Paid(request.Payment, "I") > 0 ? original.Earned : 0m;
                original.Earned -= cancelled;
                balances[request.ClientID] = BalanceOf(request.ClientID) + returned - cancelled;
                response.Transaction.ID = Post(request.ClientID, 0m);
                response.Transaction.DateTime = DateTime.Now;
                response.Extensions.AddParam("BALANCE", Points(BalanceOf(request.ClientID)));
                response.ChequeMessage = Slip(request.ClientID, $"Возвращено {Points(returned)}, отменено начисление {Points(cancelled)}");
                return Ok;
            }
        }

        private static bool IsCard(string clientId) => !string.IsNullOrEmpty(clientId) && clientId.Length >= 4 && clientId.All(char.IsDigit);

        private static decimal BalanceOf(string card) => balances.TryGetValue(card, out decimal balance) ? balance : 0m;

        private static decimal Minor(object amount) => Convert.ToDecimal(amount, CultureInfo.InvariantCulture) / 100;

        private static decimal Paid(IEnumerable<winpcxPaymentItem> payment, string means) =>
            payment.Where(p => p.PayMeans == means).Sum(p => Minor(p.Amount));

        private static string Post(string card, decimal earned)
        {
            string id = Guid.NewGuid().ToString("N");
            transactions[id] = new Posting { Card = card, Earned = earned };
            return id;
        }

        private static string Points(decimal points) => points.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>Six lines: the programme, the card, the operation, then the balance in three lines.</summary>
        private static string Slip(string card, string operation) =>
            string.Join("\n", "Тройка город", "Карта " + card, operation, "Баланс:", Points(BalanceOf(card)), "баллов");
    }
}
