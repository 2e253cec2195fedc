using System;
using System.Collections.Generic;
using System.Linq;

namespace Brarovo.Framework.Common
{
	public static class EnumUtils
	{
		/// <summary>
		/// Возвращает значения перечисления в порядке их объявления.
		/// </summary>
		public static IEnumerable<T> GetValues<T>()
		{
			return Enum.GetValues(typeof(T)).Cast<T>();
		}
	}
}
