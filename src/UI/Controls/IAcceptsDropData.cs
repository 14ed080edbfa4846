using System.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Specifies a set of methods for objects which accept data dropped on it's surface
    /// </summary>
    public interface IAcceptsDropData<T>
    {
        /// <summary>
        /// Called when drag-over occurs.
        /// </summary>
        /// <param name="data">The drag data</param>
        /// <param name="dropPoint">A point related to this instance indicating the drop location</param>
        /// <returns>true if data can be dropped, false otherwise</returns>
        bool CanDrop(T data, Point dropPoint);

        /// <summary>
        /// Called when drop occurs.
        /// </summary>
        /// <param name="data">The drag data</param>
        /// <param name="dropPoint">A point related to this instance indicating the drop location</param>
        void OnDrop(T data, Point dropPoint);

        /// <summary>
        /// Called when drag from this instance starts
        /// </summary>
        /// <param name="data">Drag data representing the dragged data.</param>
        void OnDragStarted(T data);

        /// <summary>
        /// Called when dragging of data enters this instance
        /// </summary>
        /// <param name="data">Drag data representing the dragged data.</param>
        void OnDragEnter(T data);

        /// <summary>
        /// Called when dragging of data is over this instance
        /// </summary>
        /// <param name="data">Drag data representing the dragged data.</param>
        void OnDragOver(T data);

        /// <summary>
        /// Called when dragging of data leaves this instance
        /// </summary>
        /// <param name="data">Drag data representing the dragged data.</param>
        void OnDragLeave(T data);

        /// <summary>
        /// Called when drag from this instance ends
        /// </summary>
        void OnDragEnded();
    }
}
