/*
 * Declares the host's dialogs: extended and plain input dialogs returning IInputResult, a yes/no
 * popup returning bool, and a chooser over strings that takes a selected index and returns an int.
 */
using System.Collections.Generic;
using Brarovo.Front.Api.Data.View;

namespace Brarovo.Front.Api.UI
{
    /// <summary>
    /// Диалоги фронта.
    /// </summary>
    public interface IViewManager
    {
        IInputResult ShowExtendedInputDialog(string title, string message, ExtendedInputSettings settings);
        IInputResult ShowInputDialog(string title, InputTypes inputTypes);
        bool ShowYesNoPopup(string title, string message);
        int ShowChooserPopup(string title, List<string> items, int selectedIndex, ButtonWidth buttonWidth);
    }
}
