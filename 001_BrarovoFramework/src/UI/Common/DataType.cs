/*
 * Six data kinds; Text is zero and therefore the default value.
 */
namespace Brarovo.Framework.UI.Common
{
    public enum DataType {
        Text,
        Amount,
        Sum,
        Integer,
        Decimal,
        AmountSpecial
    };
}
