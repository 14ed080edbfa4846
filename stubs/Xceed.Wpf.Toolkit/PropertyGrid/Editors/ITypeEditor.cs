// Stand-in for Xceed.Wpf.Toolkit (no package registry here serves it): the contract of a custom
// property editor.
using System.Windows;

namespace Xceed.Wpf.Toolkit.PropertyGrid.Editors
{
    public interface ITypeEditor
    {
        /// <summary>
        /// Builds the element that edits the property of propertyItem.
        /// </summary>
        FrameworkElement ResolveEditor(PropertyItem propertyItem);
    }
}
