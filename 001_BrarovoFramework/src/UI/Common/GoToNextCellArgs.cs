using System;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Переход к следующей ячейке.
	/// </summary>
	public class GoToNextCellArgs : EventArgs
	{
	}
}
