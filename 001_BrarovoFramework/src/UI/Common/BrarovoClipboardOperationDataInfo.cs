/*
 * Event arguments holding one arbitrary object, set by the constructor into a readonly field.
 */
using System;

namespace Brarovo.Framework.UI.Common
{
    public class BrarovoClipboardOperationDataInfo : EventArgs
    {
        public BrarovoClipboardOperationDataInfo(Object Data)
        {
            DataForClipboardOperation = Data;
        }

        public readonly Object DataForClipboardOperation;
    }
}
