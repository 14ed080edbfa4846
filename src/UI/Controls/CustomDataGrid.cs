using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// The data grid the program's grids with paste of clipboard data derive from
    /// (<see cref="CustomDataGrid2"/>).
    /// </summary>
    public class CustomDataGrid : DataGrid
    {
    }
}
