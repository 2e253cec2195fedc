/*
 * Bit flags for what to save; All combines Expanded (1) and Position (2) into 3.
 */
using System;

namespace Brarovo.Framework.UI.Common
{
	[Flags]
    public enum SaveModes
    {
        None = 0,
        Expanded = 1 << 0,
        Position = 1 << 1,
        All = Expanded | Position,
    }
}
