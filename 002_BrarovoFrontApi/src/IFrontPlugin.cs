using System;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Плагин фронта: хост создаёт его открытый класс и вызывает Dispose при выгрузке.
    /// </summary>
    public interface IFrontPlugin : IDisposable
    {
    }
}
