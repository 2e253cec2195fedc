namespace Brarovo.Framework.Common
{
	using System.Security.AccessControl;
	using System.Security.Principal;
	using System.Threading;
	using Windows;

	/// <summary>
	/// Named events here are created as auto-reset and opened to every authenticated user, so
	/// processes of different accounts can share them by name.
	/// </summary>
	public static class NamedEventHelper
	{
		/// <summary>
		/// Задаёт параметры доступа таким образом, что событие будет доступно на запись и ожидание из любого процесса
		/// </summary>
		/// <param name="eventWaitHandle">Событие</param>
		private static void SetFullAccessRights(EventWaitHandle eventWaitHandle)
		{
			// определяем правила доступа
			EventWaitHandleSecurity eventWaitHandleSecurity = new EventWaitHandleSecurity();
			// владелец - создатель объекта
			SecurityIdentifier creatorOwner = new SecurityIdentifier(WellKnownSidType.CreatorOwnerSid, null);
			// пользователи, которые вошли в систему
			SecurityIdentifier authenticatedUsers = new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null);
			// создаём правило, что создатель имеет полный доступ
			EventWaitHandleAccessRule rule =
				new EventWaitHandleAccessRule(creatorOwner, EventWaitHandleRights.FullControl, AccessControlType.Allow);
			// добавляем его в набор
			eventWaitHandleSecurity.AddAccessRule(rule);
			// аналогичные действия для пользователей
			rule = new EventWaitHandleAccessRule(
				authenticatedUsers, EventWaitHandleRights.FullControl, AccessControlType.Allow);
			// Without this rule only the creator could open the event with the FullControl rights
			// that OpenExisting requests.
			eventWaitHandleSecurity.AddAccessRule(rule);
			// задаём правила доступа для события
			eventWaitHandle.SetAccessControl(eventWaitHandleSecurity);
		}

		/// <summary>
		/// Пытается открыть существующее событие.
		/// </summary>
		/// <param name="name">Название события.</param>
		/// <param name="reset">
		/// Флаг, нужно ли сбросить событие перед возвращением (в этом случае гарантированно на выводе не будет
		/// события в сигнальном состоянии).
		/// </param>
		/// <returns>Существующее событие, которое может использоваться для синхронизации между процессами с одинаковым kernel objects namespace (или null - если события с таким названием не существует).</returns>
		public static EventWaitHandle OpenExisting(string name, bool reset)
		{
			try
			{
				// Any failure ends in the catch and yields null, whether the event is missing or
				// FullControl access is denied.
				var result = EventWaitHandle.OpenExisting(
					Win32KernelObjectsHelper.GetKernelObjectName(name, true),
					EventWaitHandleRights.FullControl);
				if (reset)
				{
					// Resetting an existing event drops a signal left by an earlier Set, so the
					// caller waits only for new ones.
					result.Reset();
				}
				return result;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Создаёт новое событие.
		/// </summary>
		/// <param name="name">Название события.</param>
		/// <returns>Созданное событие, которое может использоваться для синхронизации между процессами с одинаковым kernel objects namespace (или null - в случае ошибки).</returns>
		public static EventWaitHandle CreateNew(string name)
		{
			EventWaitHandle newEvent = null;
			try
			{
				// The event starts nonsignaled. In auto-reset mode one Set releases a single
				// waiter and the event returns to nonsignaled.
				newEvent = new EventWaitHandle(false, EventResetMode.AutoReset, Win32KernelObjectsHelper.GetKernelObjectName(name, true));
				SetFullAccessRights(newEvent);
				return newEvent;
			}
			catch
			{
				// Созданное событие, права на которое не удалось выставить, закрываем.
				newEvent?.Dispose();
				return null;
			}
		}

		/// <summary>
		/// Если событие с заданным названием уже существует, то возвращается это событие, в противном случае создаётся новое событие с заданным названием.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="resetIfExist">
		/// Флаг, нужно ли сбросить событие перед возвращением (в этом случае гарантированно на выводе не будет
		/// события в сигнальном состоянии).
		/// </param>
		/// <returns></returns>
		public static EventWaitHandle OpenExistingOrCreateNew(string name, bool resetIfExist)
		{
			// Opening first lets an existing event be reused. The reset flag matters only there,
			// since a created event starts nonsignaled.
			return OpenExisting(name, resetIfExist) ?? CreateNew(name);
		}
	}
}
