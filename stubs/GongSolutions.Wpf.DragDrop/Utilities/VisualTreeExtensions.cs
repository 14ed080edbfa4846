// Stand-in for GongSolutions.Wpf.DragDrop (no package registry here serves it): the tree walk the
// drag and drop below uses.
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Media3D;

namespace GongSolutions.Wpf.DragDrop.Utilities
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The element itself or its nearest ancestor of type T, or null. Content elements (a Run
        /// in a TextBlock) are walked up through their logical parent.
        /// </summary>
        public static T GetVisualAncestor<T>(this DependencyObject element) where T : DependencyObject
        {
            while (element != null && !(element is T))
            {
                element = element is Visual || element is Visual3D
                    ? VisualTreeHelper.GetParent(element)
                    : LogicalTreeHelper.GetParent(element);
            }

            return (T)element;
        }
    }
}
