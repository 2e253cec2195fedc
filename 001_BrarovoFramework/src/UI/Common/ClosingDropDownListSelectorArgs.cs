/*
 * Declares Closing, a delegate receiving the selected items as a non-generic IList plus arguments.
 */
namespace Brarovo.Framework.UI.Common {
	public delegate void Closing(System.Collections.IList selectedData, ClosingDropDownListSelectorArgs arg);
}
