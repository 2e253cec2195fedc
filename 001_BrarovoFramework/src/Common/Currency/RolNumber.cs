namespace Brarovo.Framework.Common.Currency
{
    /// <summary>
    /// For conformity to iso4217
    /// </summary>
    public sealed class RolNumber
    {
        /// <summary>
        /// Iso name
        /// </summary>
        public static string IsoName = "ROL";
    }
}
