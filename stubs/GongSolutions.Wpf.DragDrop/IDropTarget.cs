// Stand-in for GongSolutions.Wpf.DragDrop (no package registry here serves it): the drop handler
// contract that the program's dialogs implement.
namespace GongSolutions.Wpf.DragDrop
{
    /// <summary>
    /// A drop handler, named on a drop target by the attached property DragDrop.DropHandler.
    /// </summary>
    public interface IDropTarget
    {
        /// <summary>
        /// Called while data is dragged over the target; sets Effects (None refuses the drop) and
        /// DropTargetAdorner.
        /// </summary>
        void DragOver(IDropInfo dropInfo);

        /// <summary>
        /// Called when the data is dropped on the target.
        /// </summary>
        void Drop(IDropInfo dropInfo);
    }
}
