using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

namespace Brarovo.Framework.Windows
{
	/// <summary>
	/// Именованные объекты ядра, общие для процессов.
	/// </summary>
	public static class Win32KernelObjectsHelper
	{
		/// <summary>
		/// Возвращает имя объекта ядра; глобальное имя видно из всех сеансов.
		/// </summary>
		public static string GetKernelObjectName(string name, bool global)
		{
			return global ? @"Global\" + name : name;
		}

		/// <summary>
		/// Права на мьютекс: полный доступ для его создателя и для вошедших в систему пользователей.
		/// </summary>
		public static MutexSecurity CreateFullAccessMutexSecurity()
		{
			var security = new MutexSecurity();
			security.AddAccessRule(new MutexAccessRule(
				new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null), MutexRights.FullControl, AccessControlType.Allow));
			security.AddAccessRule(new MutexAccessRule(
				new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null), MutexRights.FullControl, AccessControlType.Allow));
			return security;
		}

		/// <summary>
		/// Есть ли глобальный мьютекс с этим именем.
		/// </summary>
		public static bool MutexExists(string name)
		{
			try
			{
				Mutex.OpenExisting(GetKernelObjectName(name, true)).Dispose();
				return true;
			}
			catch (WaitHandleCannotBeOpenedException)
			{
				return false;
			}
		}
	}
}
