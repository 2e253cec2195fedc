using DevExpress.XtraGrid.Views.Grid;

namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Представление таблицы с настройками буфера обмена.
	/// </summary>
	public class BrarovoGridView : GridView
	{
		public bool AllowCopy { get; set; }
		public bool AllowCut { get; set; }
		public bool AllowPaste { get; set; }
	}
}
