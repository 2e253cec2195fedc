/*
 * Contract that receives an application object and a workbook, both typed as Object.
 */
using System;

namespace Brarovo.Framework.UI.Common
{
	public interface IWorkbookPostProcessor {
        void ProcessSheet(Object appObj, Object workbook);
	}
}
