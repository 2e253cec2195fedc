/*
 * Defines a cheque printing task that only forwards the cashier fields to its base constructor.
 */
using System;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    /// <summary>
    /// Задание на печать чека.
    /// </summary>
    [Serializable]
    public class ChequeTask : CashRegisterTask
    {
        public ChequeTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId) {}
    }
}
