/*
 * Declares ModelDataChanged, a parameterless void delegate; ICompletionDataModel uses it for its
 * OnDataChanged event.
 */
namespace Brarovo.Framework.UI.Common {
    public delegate void ModelDataChanged();
}
