/*
 * Event arguments wrapping a list of integers; the field is readonly, but the list itself stays
 * mutable.
 */
using System;
using System.Collections.Generic;

namespace Brarovo.Framework.UI.Common
{
    public class BrarovoClipboardOperationInfo : EventArgs
    {
        public BrarovoClipboardOperationInfo(List<int> Data)
        {
            DataForClipboardOperation = Data;
        }

        public readonly List<int> DataForClipboardOperation;
    }
}
