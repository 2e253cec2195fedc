using System.Collections.Generic;

namespace Brarovo.Framework.WpfCommon
{
	public static class CollectionExtensions
	{
		/// <summary>
		/// Добавляет элементы в коллекцию по порядку.
		/// </summary>
		public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
		{
			foreach (var item in items)
			{
				collection.Add(item);
			}
		}
	}
}
