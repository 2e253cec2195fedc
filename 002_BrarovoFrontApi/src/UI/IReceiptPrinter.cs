using Brarovo.Front.Api.Data.Cheques;

namespace Brarovo.Front.Api.UI
{
    /// <summary>
    /// Принтер чеков.
    /// </summary>
    public interface IReceiptPrinter
    {
        void Print(ReceiptSlip slip);
    }
}
