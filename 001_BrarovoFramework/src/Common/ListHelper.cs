/*
 * Extension methods read a list item by index, returning a fallback instead of throwing when the
 * index is negative or too large.
 */
using System.Collections.Generic;

namespace Brarovo.Framework.Common
{
	public static class ListHelper
	{
		public static T GetOrDefault<T>(this List<T> list, int index, T defaultValue)
		{
			if (index < 0 || index >= list.Count)
				return defaultValue;

			return list[index];
		}

		public static T GetOrDefault<T>(this List<T> list, int index)
		{
			return GetOrDefault(list, index, default(T));
		}
	}
}
