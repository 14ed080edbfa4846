using System.Windows.Controls;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// The text box the program's validated boxes derive from.
    /// </summary>
    public class TextBoxEnhanced : TextBox
    {
    }
}
