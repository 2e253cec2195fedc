/*
 * Plain data holder of a sum, transaction ID, card, cheque and receipt text, minimum and maximum
 * sums and an authorisation flag.
 */
namespace Brarovo.Front.Api.TroykaPlugin
{
    public class PSXData
    {
        public decimal sum { get; set; }
        public string TID { get; set; }
        public string card { get; set; }
        public string cheque { get; set; }
        public string receipt { get; set; }
        public decimal max_sum { get; set; }
        public bool IsAuthRequired { get; set; }
        public decimal min_sum { get; set; }
    }
}
