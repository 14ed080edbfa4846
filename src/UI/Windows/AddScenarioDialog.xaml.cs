/*
 * A dialog whose behavior all comes from MasterAssignBasedDialog; its constructor only loads the
 * XAML-defined layout.
 */
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Utilities;

namespace AlroVex.SI.UI.Windows
{
    public partial class AddScenarioDialog : MasterAssignBasedDialog
    {
        #region constructor

        public AddScenarioDialog()
        {
            InitializeComponent();
        }

        #endregion constructor
    }
}
