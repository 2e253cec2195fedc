/*
 * Holds the data for a cash register correction document: its type and reason, sums split by
 * payment kind, document date, number and name, an optional taxation system and a VAT breakdown.
 * It is filled by setting properties after construction.
 */
using System;
using System.Collections.Generic;
using Brarovo.Front.Api.Data.Device.Results;

namespace Brarovo.Front.Api.Data.Device.Tasks
{
    [Serializable]
    public class CorrectionTask : CashRegisterTask
    {
        public CorrectionDocumentType DocumentType { get; set; }
        public CorrectionReasonEnum CorrectionReason { get; set; }
        public decimal CashSum { get; set; }
        public decimal NonCashSum { get; set; }
        public decimal PrepaymentSum { get; set; }
        public decimal CreditSum { get; set; }
        public decimal ConsiderationSum { get; set; }
        public string DocumentDateTime { get; set; }
        public string DocumentNumber { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Nullable, so a task can leave the taxation system unset.
        /// </summary>
        public TaxationSystem? TaxationSystem { get; set; }
        public List<CashRegisterVatData> VatSum { get; set; }

        /// <summary>
        /// Only the cashier and id values go to the base; sums start at zero and strings and VatSum
        /// at null.
        /// </summary>
        public CorrectionTask(Guid? id, string cashierName, Guid cashierId, string cashierTaxpayerId)
            : base(id, cashierName, cashierId, cashierTaxpayerId) {}
    }

    [Serializable]
    public enum CorrectionReasonEnum
    {
        /// <summary>
        /// Being the zero value, this is the default for an unset CorrectionReason.
        /// </summary>
        OwnInitiative    = 0,
        Determination    = 1
    }
}
