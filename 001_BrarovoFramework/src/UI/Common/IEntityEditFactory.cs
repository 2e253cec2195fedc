/*
 * Non-generic and generic factory contracts that create an entity from a name and show its editor.
 */
namespace Brarovo.Framework.UI.Common {
    public interface IEntityEditFactoryNoGen {
        object MakeNewEntity(string name);

        void ShowEntityEditor(object entity);
    }

    public interface IEntityEditFactory<T> {
        T MakeNewEntity(string name);

        void ShowEntityEditor(T entity);
    }
}
