using System.Windows.Controls;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// The pane holder of the OD selection dialog.
    /// </summary>
    public class SplitView : ContentControl
    {
    }
}
