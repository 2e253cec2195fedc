/*
 * Carries the outcome of an APIPCX call: success flag, error code and message, transaction ID,
 * cheque text, point limits and card state.
 */
namespace Brarovo.Front.Api.TroykaPlugin
{

    public class PCXResult
    {
        public bool Success { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public decimal MaxPoints { get; set; }
        public string TransactionID { get; set; }
        public string Extra { get; set; }
        public string Cheque { get; set; }
        public decimal MinPoints { get; internal set; }
        public bool Active { get; set; }
    }
}
