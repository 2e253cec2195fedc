/*
 * Clipboard granularity, row or cell; Row equals zero, so it is the default value.
 */
namespace Brarovo.Framework.UI.Common
{
    public enum ClipboardMode {
        Row,
        Cell
    }
}
