using System;
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
	public static class EnumerableExtensions
	{
		/// <summary>
		/// Выполняет действие для каждого элемента сразу.
		/// </summary>
		public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
			{
				action(item);
			}
		}

		/// <summary>
		/// Выполняет действие для каждого элемента по мере перебора последовательности.
		/// </summary>
		public static IEnumerable<T> Do<T>(this IEnumerable<T> items, Action<T> action)
		{
			foreach (var item in items)
			{
				action(item);
				yield return item;
			}
		}
	}
}
