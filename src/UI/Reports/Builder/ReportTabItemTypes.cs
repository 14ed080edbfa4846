using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A tab item that shows analysis results, so it is built only for items that have output.
    /// </summary>
    public interface IOutputBasedTabItem
    {
    }

    /// <summary>
    /// A tab item whose report is drawn for one movement class.
    /// </summary>
    public interface IMovementClassBasedTabItem
    {
        Movement_class MovementClass { get; set; }
    }

    /// <summary>
    /// A tab item that draws one movement, approach or lane display.
    /// </summary>
    public interface IMovementDisplayTabItem
    {
        Res_movementdisplay MovementDisplayInfo { get; set; }
    }
}
