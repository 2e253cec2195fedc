namespace Brarovo.Framework.Common
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using System.Runtime.Remoting;
	using System.Runtime.Remoting.Channels;
	using System.Runtime.Remoting.Channels.Ipc;
	using System.Security.Principal;
	using System.Threading;
	using Windows;

	/// <summary>
	/// Вспомогательный класс для удалённого (remoting) взаимодействия и общения.
	/// </summary>
	public static class RemotingHelper
	{
		/// <summary>
		/// Словарь созданных в процессе мьютексов.
		/// </summary>
		private static readonly Dictionary<string, Mutex> CreatedMutexes = new Dictionary<string, Mutex>();

		/// <summary>
		/// Максимальный идентификатор объекта (в одном процессе можно иметь сервис с названием Interface1 и идентификаторами в диапазоне [0..<see cref="MaxIdentifier"/>], которые будут отличаться именем канала/порта).
		/// </summary>
		private const int MaxIdentifier = 1000;

		/// <summary>
		/// Таймаут ожидания коннекта по IPC-порту.
		/// </summary>
		private static readonly TimeSpan IpcPortConnectionTimeout = TimeSpan.FromSeconds(5);

		/// <summary>
		/// Псевдоним (название) серверного IPC-канала. Должен быть одинаковым во всех процессах.
		/// </summary>
		private const string ServerChannelName = "srv_channel";

		/// <summary>
		/// Псевдоним (название) клиентского IPC-канала. Должен быть одинаковым во всех процессах.
		/// </summary>
		private const string ClientChannelName = "client_channel";

		/// <summary>
		/// Получает название IPC-канала для заданного интерфейса и идентификатора объекта.
		/// </summary>
		/// <param name="objectInterfaceName">Название интерфейса объекта.</param>
		/// <param name="objectUniqueIdentifier">Идентификатор объекта.</param>
		/// <returns>Название IPC-канала.</returns>
		public static string GetChannelName(string objectInterfaceName, int objectUniqueIdentifier)
		{
			// For example, interface IFoo with identifier 7 gives "IFoo_7". This name is also the
			// IPC port name, and the host mutex name is derived from it.
			return objectInterfaceName + "_" + objectUniqueIdentifier;
		}

		/// <summary>
		/// Разбирает название IPC-канала и получает идентификатор объекта (см. <see cref="GetChannelName"/>).
		/// </summary>
		/// <param name="channelName">Название IPC-канала.</param>
		/// <param name="objectInterfaceName">Название интерфейса объекта.</param>
		/// <returns>Идентификатор объекта.</returns>
		private static int GetObjectIdentifierFromChannelName(string channelName, string objectInterfaceName)
		{
			// This is the inverse of GetChannelName: "IFoo_7" with "IFoo" skips five characters
			// and parses "7". int.Parse throws if the rest is not a number.
			return int.Parse(channelName.Substring(objectInterfaceName.Length + 1));
		}

		/// <summary>
		/// Получает url (ссылку) к объекту, hosted в заданном IPC-канале.
		/// </summary>
		/// <param name="channelName">Название IPC-канала.</param>
		/// <returns>Url (ссылка) к объекту.</returns>
		public static string GetObjectUrl(string channelName)
		{
			return "ipc://" + channelName + "/" + ServerChannelName;
		}

		/// <summary>
		/// Создаёт и регистрирует IPC-канал.
		/// </summary>
		/// <param name="channelName">Название (порт) IPC-канала.</param>
		/// <param name="exclusiveAddressUse">Флаг, использовать ли единоличный доступ к перекси - если <c>True</c>, то после запуска клиент не рискует получить перехваченную проксю (однако флаг работает только под админом, аргументации почему от "Microsoft" не нашел).</param>
		/// <returns>Созданный и зарегистрированный канал.</returns>
		public static IChannel CreateAndRegisterIpcChannel(string channelName, bool exclusiveAddressUse = false)
		{
			// получаем имя пользователя Everyone
			var everyoneIdentity = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
			// authorizedGroup takes an account name rather than a SID, so the SID is translated to
			// the local name of the group.
			IdentityReference everyone = everyoneIdentity.Translate(typeof(NTAccount));

			// создаём параметры IPC-канала
			IDictionary props = new Hashtable();
			// "name" is the key ChannelServices.GetChannel finds the channel by, and "portName" is
			// the host part of the ipc URL. UnregisterSingletonObject relies on both being
			// channelName.
			props["name"] = channelName;
			props["portName"] = channelName;
			// Identification lets the server learn the client identity but not impersonate it.
			props["tokenImpersonationLevel"] = TokenImpersonationLevel.Identification;
			props["includeVersions"] = false;
			props["strictBinding"] = false;
			props["secure"] = true;
			props["authorizedGroup"] = everyone.Value;
			// The Low filter level limits which types the binary formatter deserializes from
			// remote calls.
			props["typeFilterLevel"] = "Low";
			props["exclusiveAddressUse"] = exclusiveAddressUse;
			// Five seconds, passed as 5000 milliseconds.
			props["connectionTimeout"] = (int) IpcPortConnectionTimeout.TotalMilliseconds;

			// форматтерам передаём только их собственные параметры (Mono отвергает параметры канала)
			IDictionary formatterProps = new Hashtable();
			foreach (var key in new[] { "includeVersions", "strictBinding", "typeFilterLevel" })
				formatterProps[key] = props[key];

			// создаём безопасный IPC-канал
			var ipcChannel = new IpcChannel(
				props, 
				new BinaryClientFormatterSinkProvider(formatterProps, null),
				new BinaryServerFormatterSinkProvider(formatterProps, null));

			// регистрируем канал (безопасно, если канал это поддерживает; в Mono IPC-каналы этого не поддерживают)
			ChannelServices.RegisterChannel(ipcChannel, (object) ipcChannel is ISecurableChannel);
			return ipcChannel;
		}

		/// <summary>
		/// Регистрирует singleton-объект на IPC-объект для действия через remoting.
		/// </summary>
		/// <typeparam name="TService">Тип сервис-класса.</typeparam>
		/// <typeparam name="TInterface">Интерфейс сервис-класса.</typeparam>
		/// <param name="objectUniqueIdentifier">Уникальный идентификатор объекта.</param>
		public static void RegisterSingletonObjectForUsingThroughIpc<TService, TInterface>(int objectUniqueIdentifier)
			where TService : MarshalByRefObject, TInterface
		{
			// The inclusive range 0..1000 matches the scan in GetAllRegisteredChannels. After the
			// checks the method registers the channel, the service type and a named mutex, which
			// stays in CreatedMutexes until UnregisterSingletonObject closes it.
			if (objectUniqueIdentifier < 0 || objectUniqueIdentifier > MaxIdentifier)
			{
				throw new ArgumentOutOfRangeException(
					"objectUniqueIdentifier",
					objectUniqueIdentifier,
					string.Format("Object identifier must be in [0..{0}] interval", MaxIdentifier));
			}
			// The interface name becomes the channel name prefix that lookups by interface type
			// search for.
			if (!typeof(TInterface).IsInterface)
			{
				throw new BrarovoException(string.Format("Type '{0}' is not interface.", typeof(TInterface)));
			}
			// получаем название канала
			string channelName = GetChannelName(typeof(TInterface).Name, objectUniqueIdentifier);
			// создаём и регистрируем IPC-канал для данного сервис-класса
			CreateAndRegisterIpcChannel(channelName);
			// регистрируем объект на канал
			RemotingConfiguration.RegisterWellKnownServiceType(
				typeof(TService),
				ServerChannelName,
				WellKnownObjectMode.Singleton);
			// создаём мьютекс для хоста
			Mutex mutex = new Mutex(
				false,
				Win32KernelObjectsHelper.GetKernelObjectName(channelName, true),
				out bool createdNew,
				Win32KernelObjectsHelper.CreateFullAccessMutexSecurity());
			// регистрируем мьютекс в словаре
			CreatedMutexes.Add(channelName, mutex);
			// пишем об успешной регистрации в лог
			LogFactory.Instance.GetLogger(typeof(RemotingHelper)).DebugFormat(
				@"Type {0} has been registered on channel {1} as interface {2}",
			    typeof(TService).Name, 
				channelName, 
				typeof(TInterface).Name);
		}

		/// <summary>
		/// Регистрирует объект на IPC-объект для действия через remoting.
		/// Объект регистрируется непосредственно. Настройки обработчика объекта (SingleCall, Singleton) выставляет клиент.
		/// </summary>
		/// <typeparam name="TInterface">Интерфейс хоста.</typeparam>
		/// <param name="instance">Инстанс объекта.</param>
		/// <param name="objectUniqueIdentifier">Уникальный идентификатор объекта.</param>
		/// <param name="logEvents">Флаг, нужно ли залогировать события регистрации.</param>
		public static void RegisterSingletonObjectForUsingThroughIpc<TInterface>(
			MarshalByRefObject instance,
			int objectUniqueIdentifier,
			bool logEvents = true)
		{
			if (objectUniqueIdentifier < 0 || objectUniqueIdentifier > MaxIdentifier)
			{
				throw new ArgumentOutOfRangeException(
					"objectUniqueIdentifier",
					objectUniqueIdentifier,
					string.Format("Object identifier must be in [0..{0}] interval", MaxIdentifier));
			}
			// Unlike the generic overload, this one marshals the given instance itself, so all
			// clients reach that one object.
			if (!typeof(TInterface).IsInterface)
			{
				throw new BrarovoException(string.Format("Type '{0}' is not interface.", typeof(TInterface)));
			}
			// получаем название канала
			string channelName = GetChannelName(typeof(TInterface).Name, objectUniqueIdentifier);
			// создаём и регистрируем IPC-канал для данного сервис-класса
			CreateAndRegisterIpcChannel(channelName);
			// регистрируем объект на канал
			ObjRef objRef = RemotingServices.Marshal(instance, ServerChannelName);
			// создаём мьютекс для хоста
			Mutex mutex = new Mutex(
				false,
				Win32KernelObjectsHelper.GetKernelObjectName(channelName, true),
				out bool createdNew,
				Win32KernelObjectsHelper.CreateFullAccessMutexSecurity());
			// регистрируем мьютекс в словаре
			CreatedMutexes.Add(channelName, mutex);
			// пишем об успешной регистрации в лог
			if (logEvents)
			{
				// Only logging depends on logEvents. The channel, the marshaling and the mutex are
				// set up in either case.
				LogFactory.Instance.GetLogger(typeof(RemotingHelper)).DebugFormat(
					@"Type {0} has been registered on channel {1} as interface {2}",
					instance.GetType().Name,
					channelName,
					typeof(TInterface).Name);
				LogFactory.Instance.GetLogger(typeof(RemotingHelper)).Info(@"Marshaled object URI: " + objRef.URI);
			}
		}

		/// <summary>
		/// Регистрирует singleton-объект для действия через remoting.
		/// </summary>
		/// <typeparam name="TService">Тип класса.</typeparam>
		/// <param name="channelName">Название канала.</param>
		/// <param name="uri">Uri сервиса.</param>
		public static IChannel RegisterSingletonObjectLight<TService>(string channelName = null, string uri = null)
		{
			// Without a channel name the suffix is a Guid hash, possibly negative, as in
			// "Foo_-123". No mutex is created, so GetAllRegisteredChannels never lists this
			// object.
			string name = channelName ?? typeof(TService).Name + "_" + Guid.NewGuid().GetHashCode();

			var channel = CreateAndRegisterIpcChannel(name);
			// GetObjectUrl always appends ServerChannelName, so GetObjectFromChannel reaches this
			// object only when uri is that name.
			RemotingConfiguration.RegisterWellKnownServiceType(
				typeof(TService),
				uri ?? ClientChannelName,
				WellKnownObjectMode.Singleton
			);

			return channel;
		}

		/// <summary>
		/// Регистрирует клиентский канал для работы с IPC-сервером.
		/// Его можно использовать, например, для обратной связи на сервере.
		/// </summary>
		/// <returns>Созданный и зарегистрированный клиентский канал.</returns>
		public static IpcClientChannel RegisterClientChannel()
		{
			// A random suffix lets several client channels be registered in one process, since
			// channel names must be unique.
			string channelName = ClientChannelName + "_" + Guid.NewGuid().GetHashCode();

			// создаём параметры IPC-канала
			IDictionary props = new Hashtable
			{
				{ "name", channelName },
				{ "impersonationLevel", TokenImpersonationLevel.Identification }
			};

			// создаём безопасный IPC-канал
			var ipcChannel = new IpcClientChannel(props, null);

			// регистрируем канал (безопасно, если канал это поддерживает; в Mono IPC-каналы этого не поддерживают)
			ChannelServices.RegisterChannel(ipcChannel, (object) ipcChannel is ISecurableChannel);
			return ipcChannel;
		}

		/// <summary>
		/// Удаляет регистрацию singleton-объекта, зарегистрированного через IPC-канал.
		/// </summary>
		/// <param name="objectInterface">Тип интерфейса объекта.</param>
		/// <param name="objectUniqueIdentifier">Уникальный идентификатор объекта.</param>
		public static void UnregisterSingletonObject(Type objectInterface, int objectUniqueIdentifier)
		{
			// имя интерфейса объекта обычно совпадает с названием его класса
			string interfaceName = objectInterface.Name + "_" + objectUniqueIdentifier;
			// проверяем, есть ли зарегистрированный канал
			IChannel channel = ChannelServices.GetChannel(interfaceName);
			// interfaceName repeats the GetChannelName format and must stay in step with it. The
			// channel is null when this process never registered it or already removed it, and the
			// mutex entry is still checked.
			if (channel != null)
			{
				// останавливаем канал
				(channel as IpcChannel)?.StopListening(null);
				// удаляем регистрацию канала
				ChannelServices.UnregisterChannel(channel);
			}
			// удаляем содержимое из словаря
			if (CreatedMutexes.TryGetValue(interfaceName, out Mutex mutex))
			{
				// Closing drops this process's handle. The named mutex, and with it the
				// registration marker, disappears once no process holds a handle.
				mutex.Close();
				CreatedMutexes.Remove(interfaceName);
			}
		}

		/// <summary>
		/// Получает инстанс объекта под заданным каналом используя remoting.
		/// </summary>
		/// <typeparam name="T">Тип объекта.</typeparam>
		/// <param name="channelName">Название IPC-канала.</param>
		/// <returns>Результат выполнения.</returns>
		public static T GetObjectFromChannel<T>(string channelName)
		{
			// Activator.GetObject only builds a proxy, so an absent host shows up as a remoting
			// error on the first call.
			return (T) Activator.GetObject(typeof(T), GetObjectUrl(channelName));
		}

		/// <summary>
		/// Получает все зарегистрированные объекты заданного интерфейса.
		/// </summary>
		/// <typeparam name="T">Тип интерфейса.</typeparam>
		/// <returns>Список найденных объектов.</returns>
		public static IList<T> GetAllRegisteredObjects<T>()
		{
			IEnumerable<string> channels = GetAllRegisteredChannels(typeof(T).Name);
			// Proxies are made for every identifier whose mutex exists, including objects hosted
			// by this process.
			return channels.Select(GetObjectFromChannel<T>).ToList();
		}

		/// <summary>
		/// Получает идентификаторы (см. <see cref="GetObjectIdentifierFromChannelName"/>) всех зарегистрированных объектов заданного интерфейса.
		///	Можно использовать, например, чтобы узнать, на каких терминалах запущены скрипты
		///	(скрипты на терминал имеют идентификатор равный ClientID).
		/// </summary>
		/// <typeparam name="T">Тип интерфейса.</typeparam>
		/// <returns>Список найденных идентификаторов объектов.</returns>
		public static IEnumerable<int> GetAllRegisteredObjectsIdentifiers<T>()
		{
			string typeName = typeof(T).Name;
			IEnumerable<string> channels = GetAllRegisteredChannels(typeName);
			// Select is lazy, so channel names are parsed only when the result is enumerated.
			return channels.Select(channelName => GetObjectIdentifierFromChannelName(channelName, typeName));
		}

		/// <summary>
		/// Получает все зарегистрированные каналы для заданного интерфейса.
		/// </summary>
		/// <param name="objectInterfaceName">Название интерфейса объекта.</param>
		/// <returns>Список найденных каналов.</returns>
		private static IEnumerable<string> GetAllRegisteredChannels(string objectInterfaceName)
		{
			List<string> result = new List<string>();
			// Each call makes 1001 MutexExists checks, one per identifier from 0 to MaxIdentifier.
			for (int i = 0; i <= MaxIdentifier; i++)
			{
				// название канала
				string channelName = GetChannelName(objectInterfaceName, i);
				// если для этого канала есть мьютекс, то значит на данном идентификаторе объект зарегистрирован
				if (Win32KernelObjectsHelper.MutexExists(channelName))
				{
					result.Add(channelName);
				}
			}
			return result;
		}
	}
}
