/*
 * Lists button widths, Normal and Double, taken by ShowChooserPopup.
 */
namespace Brarovo.Front.Api.UI
{
    public enum ButtonWidth
    {
        Normal,
        Double
    }
}
