using System.Windows.Controls;

namespace AlroVex.GUIResources.Controls
{
    /// <summary>
    /// The combo box of the assignment dialogs' movement class and option choices.
    /// </summary>
    public class MultiSelectComboBox : ComboBox
    {
    }
}
