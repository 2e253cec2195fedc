namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Данные буфера обмена таблицы.
	/// </summary>
	public class BrarovoClipboardData
	{
	}
}
