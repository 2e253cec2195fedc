/*
 * Enumerates six editing and clipboard actions, numbered from zero in declaration order.
 */
namespace Brarovo.Framework.UI.Common
{
	public enum ActionType
	{
	    ADD,
		EDIT,
		REMOVE,
		COPY,
		CUT,
		PASTE
	}
}
