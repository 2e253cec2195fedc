/*
 * Validation contract exposing a Valid flag, Info text and a write-only Callback.
 */
namespace Brarovo.Framework.UI.Common
{
    public interface IValidator {
        bool Valid { get; }

        string Info { get; }

        Callback Callback { set; }
    }
}
