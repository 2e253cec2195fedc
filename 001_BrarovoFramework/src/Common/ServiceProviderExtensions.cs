using System;

namespace Brarovo.Framework.Common
{
	public static class ServiceProviderExtensions
	{
		/// <summary>
		/// Возвращает службу типа <typeparamref name="T"/> или null, если её нет.
		/// </summary>
		public static T GetService<T>(this IServiceProvider serviceProvider) where T : class
		{
			return serviceProvider.GetService(typeof(T)) as T;
		}
	}
}
