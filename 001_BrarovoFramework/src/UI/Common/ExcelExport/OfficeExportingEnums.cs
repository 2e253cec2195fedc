/*
 * Export options as combinable bit flags, where Default joins ShowExcel, RestoreMasks, HorzAutoFit
 * and AutoScale (0x1|0x8|0x10|0x40 = 0x59), plus an internal three-value mode enum.
 */
using System;

namespace Brarovo.Framework.UI.Common.ExcelExport
{
	[Flags]
    public enum ExportModes
    {
        Undefined = 0,
        ShowExcel = 0x1,
        SelectedOnly = 0x2,
        ExportAsText = 0x4,
        RestoreMasks = 0x8,
        HorzAutoFit = 0x10,
        VertAutoFit = 0x20,
        AutoScale = 0x40,
        Default = ShowExcel | RestoreMasks | HorzAutoFit | AutoScale,
    }

	internal enum ExportMode
    {
        Simple,
        FlatPaging,
        GroupPaging
    }
}
