/*
 * Declares plugin logging at info, warning and error levels, each with a plain and a format
 * overload; only Error also accepts an exception.
 */
using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Журнал плагина.
    /// </summary>
    public interface ILog
    {
        void Info(string message);
        void InfoFormat(string format, params object[] args);
        void Warn(string message);
        void WarnFormat(string format, params object[] args);
        void Error(string message);
        void Error(string message, Exception exception);
        void ErrorFormat(string format, params object[] args);
    }
}
