// Stand-in for DevExpress (not available here): the grid types that 001/UI's contracts name.
using System.ComponentModel;

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridView : Component
    {
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn : Component
    {
    }
}
