/*
 * Holds what every cash register task carries: an optional Guid id and the cashier's name, id and
 * taxpayer id. These are set once through a derived constructor and are read-only afterwards.
 */
using System;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    /// <summary>
    /// Задание кассовому регистратору.
    /// </summary>
    [Serializable]
    public abstract class CashRegisterTask
    {
        protected CashRegisterTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
        {
            Id = id;
            CashierName = cashierName;
            CashierId = cashierId;
            CashierTaxpayerId = cashierTaxpayerId;
        }

        public Guid? Id { get; }
        public string CashierName { get; }
        public Guid CashierId { get; }
        public string CashierTaxpayerId { get; }
    }
}
