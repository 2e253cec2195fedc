/*
 * Shared log4net logging factory. Either configure method first publishes the log folder as a
 * global log4net property, then reads the XML configuration from a file or the app config, and
 * marks the factory configured. GetLogger hands out log4net loggers.
 */
using System;
using System.IO;
using log4net;
using log4net.Config;

namespace Brarovo.Framework.Common
{
	/// <summary>
	/// Фабрика журналов над log4net.
	/// </summary>
	public sealed class LogFactory : ILoggingFactory
	{
		/// <summary>
		/// Свойство log4net с папкой файлов журнала, которое может использовать конфигурация.
		/// </summary>
		public const string LogFilesDirectoryProperty = "LogFilesDirectory";

		public static readonly ILoggingFactory Instance = new LogFactory();

		private LogFactory()
		{
		}

		public bool Configured { get; private set; }

		public void ConfigureFromConfig(string configFileName, string logFilesDirectory)
		{
			// Set before Configure, which builds the appenders that may read this property.
			GlobalContext.Properties[LogFilesDirectoryProperty] = logFilesDirectory;
			XmlConfigurator.Configure(new FileInfo(configFileName));
			Configured = true;
		}

		public void ConfigureFromAppConfig(string logFilesDirectory)
		{
			GlobalContext.Properties[LogFilesDirectoryProperty] = logFilesDirectory;
			XmlConfigurator.Configure();
			Configured = true;
		}

		public ILog GetLogger(Type type)
		{
			return LogManager.GetLogger(type);
		}
	}
}
