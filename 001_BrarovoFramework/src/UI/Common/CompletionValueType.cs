/*
 * Value kinds for completion data; NONE is zero, so it is the default.
 */
namespace Brarovo.Framework.UI.Common
{
    public enum CompletionValueType {
        NONE,
        DECIMAL,
        STRING,
        INT,
        DATE,
        DATETIME
    }
}
