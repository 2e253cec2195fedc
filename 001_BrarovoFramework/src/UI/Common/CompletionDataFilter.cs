namespace Brarovo.Framework.UI.Common
{
	/// <summary>
	/// Фильтр данных автодополнения.
	/// </summary>
	public class CompletionDataFilter
	{
		/// <summary>
		/// Проходит ли элемент фильтр.
		/// </summary>
		public delegate bool FilterFunction(object item);
	}
}
