using System;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Действие контекстного меню.
	/// </summary>
	public class ContextMenuActionArgs : EventArgs
	{
	}
}
