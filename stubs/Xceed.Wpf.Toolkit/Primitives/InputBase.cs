// Stand-in for Xceed.Wpf.Toolkit (no package registry here serves it): the base of the input
// controls.
using System.Windows.Controls;

namespace Xceed.Wpf.Toolkit.Primitives
{
    /// <summary>
    /// The common base the up-down boxes are held as.
    /// </summary>
    public abstract class InputBase : Control
    {
    }
}
