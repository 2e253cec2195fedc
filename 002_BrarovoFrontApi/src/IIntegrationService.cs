using System;
using Brarovo.Front.Api.UI;

namespace Brarovo.Front.Api
{
    /// <summary>
    /// Встраивание плагина в интерфейс хоста.
    /// </summary>
    public interface IIntegrationService
    {
        IDisposable AddButton(string caption, Action<IViewManager, IReceiptPrinter> callback);
        string GetDataStorageDirectoryPath();
    }
}
