/*
 * Progress display contract with an integer position setter and a close method.
 */
namespace Brarovo.Framework.UI.Common {
    public interface IProgressForm {
        void SetProgress(int position);

        void CloseProgress();
    }
}
