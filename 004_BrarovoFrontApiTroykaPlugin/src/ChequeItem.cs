/*
 * One cheque line sent with a points request: sum, product number, position and quantity.
 */
using System;

namespace Brarovo.Front.Api.TroykaPlugin
{
    public class ChequeItem
    {
        public decimal amount { get; set; }
        public string product { get; set; }
        public UInt64 position { get; set; }
        public float quantity { get; set; }
    }
}
