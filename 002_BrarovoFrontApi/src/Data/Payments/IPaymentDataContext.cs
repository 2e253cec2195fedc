namespace Brarovo.Front.Api.Data.Payments
{
    /// <summary>
    /// Данные оплаты, которые хост хранит между вызовами процессора.
    /// </summary>
    public interface IPaymentDataContext
    {
        void SetInfoForReports(string data, string paymentSystemName);
        void SetRollbackData<T>(T data);
        T GetRollbackData<T>();
        string GetRollbackData();
    }
}
