using System.ComponentModel;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Интерфейс для работы с выпадающим списком.
    /// </summary>
    public interface IBrarovoCompletion
    {
        /// <summary>
        /// Проверка на открытость списка.
        /// </summary>
        bool IsPopupOpen { get; }

        /// <summary>
        /// Событие, возникающее во время закрытия выпадающего списка.
        /// </summary>
        event CancelEventHandler QueryCloseUp;

        /// <summary>
        /// Метод раскрывающий выпадающий список.
        /// </summary>
        void ShowPopup();
    }
}
