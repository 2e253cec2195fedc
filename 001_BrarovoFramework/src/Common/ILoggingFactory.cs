using System;
using JetBrains.Annotations;
using log4net;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// Интерфейс фабрики логгеров.
	/// </summary>
	public interface ILoggingFactory
	{
		/// <summary>
		/// Определяет, была ли фабрика сконфигурирована.
		/// </summary>
		/// <returns><c>true</c> - если уже был произведён хотя бы один вызов одного из методов конфигурации,
		/// <c>false</c> в противном случае.</returns>
		bool Configured { get; }

		/// <summary>
		/// Считывает конфигурацию логгера из конфиг файла в указанном каталоге,
		/// и устанавливает каталог с файлами логов.
		/// </summary>
		/// <param name="configFileName">Имя конфиг файла.</param>
		/// <param name="logFilesDirectory">Каталог для сохранения файлов логов.</param>
		/// <exception cref="ArgumentNullException">Если <paramref name="configFileName"/> равен <c>null</c>.
		/// </exception>
		/// <exception cref="ArgumentNullException">Если <paramref name="logFilesDirectory"/> равен <c>null</c>.
		/// </exception>
		void ConfigureFromConfig(string configFileName, string logFilesDirectory);

		/// <summary>
		/// Считывает конфигурацию логгера из App.config приложения,
		/// и устанавливает каталог с файлами логов.
		/// </summary>
		/// <param name="logFilesDirectory">Каталог для сохранения файлов логов.</param>
		/// <exception cref="ArgumentNullException">Если <paramref name="logFilesDirectory"/> равен <c>null</c>.
		/// </exception>
		void ConfigureFromAppConfig(string logFilesDirectory);

		/// <summary>
		/// Возвращает логгер, сконфигурированный для отладки типа <paramref name="type"/>.
		/// </summary>
		/// <param name="type">Тип объекта, для отладки которого создаётся логгер.</param>
		/// <returns><see cref="ILog"/>, сконфигурированный для отладки типа <paramref name="type"/>.</returns>
		[NotNull]
		ILog GetLogger(Type type);
	}
}
