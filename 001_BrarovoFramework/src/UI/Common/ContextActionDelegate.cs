using System;
using System.Windows.Forms;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Delegate контекстного меню
	/// </summary>
	/// <param name="sender">Элемент, для контекстного меню которого вызвано событие</param>
	/// <param name="arg">Аргументы контекстного события</param>
	public delegate void ContextActionDelegate(object sender, ContextMenuActionArgs arg);
}
