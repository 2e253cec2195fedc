using System.Collections.Generic;
using DevExpress.XtraPivotGrid;
using JetBrains.Annotations;

namespace Brarovo.Framework.UI.Common {
    //Интерфейс для Расширенного фильтра по группам и полям
    public interface IPivotGridFilter {
        /// <summary>
        /// Write-only switch; the filter exposes no way to read its state back.
        /// </summary>
        bool Enable { set; }

        /// <summary>
        /// Prepares the filter from the pivot grid's custom field value cells event.
        /// </summary>
        void Prepare([NotNull] PivotCustomFieldValueCellsEventArgs e);

        /// <summary>
        /// Returns the cells to drop for the given cell; the cell must not be null.
        /// </summary>
        List<FieldValueCell> GetUnnecessaryCell([NotNull] FieldValueCell cell);
    }
}
