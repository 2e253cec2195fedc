using System;

namespace Brarovo.Framework.Common
{
	public static class GuidGenerator
	{
		/// <summary>
		/// Новый уникальный идентификатор.
		/// </summary>
		public static Guid Next()
		{
			return Guid.NewGuid();
		}
	}
}
