using System;

namespace Brarovo.Framework.UI.Common
{
    /// <summary>
    /// Delegate для обработки сочетаний клавиш
    /// </summary>
    public delegate void ShortcutActionDelegate();
}
