namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Колонка списка автодополнения.
	/// </summary>
	public class CompletionColumn
	{
	}
}
