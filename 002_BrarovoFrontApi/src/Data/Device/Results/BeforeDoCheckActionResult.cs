namespace Brarovo.Front.Api.Data.Device.Results
{
    /// <summary>
    /// Результат обработки чека перед печатью.
    /// </summary>
    public class BeforeDoCheckActionResult
    {
        /// <summary>
        /// Имя кассира, печатаемое на чеке.
        /// </summary>
        public string CashierName { get; set; }
    }
}
