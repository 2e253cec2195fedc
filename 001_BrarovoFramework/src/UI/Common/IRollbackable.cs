/*
 * Contract for objects offering a parameterless Rollback operation.
 */
namespace Brarovo.Framework.UI.Common {
    public interface IRollbackable {
         void Rollback();
    }
}
