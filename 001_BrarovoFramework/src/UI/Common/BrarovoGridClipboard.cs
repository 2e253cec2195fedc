namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Буфер обмена таблицы.
	/// </summary>
	public class BrarovoGridClipboard
	{
	}
}
