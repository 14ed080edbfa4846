/*
 * WPF code-behind for a MasterAssignBasedDialog whose only logic is its constructor.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
    public partial class GAAnalysisWindow : MasterAssignBasedDialog
    {
        #region Constructors
        public GAAnalysisWindow()
        {
            // Runs first, so a throw here stops the XAML layout from loading.
            ProtectionService.EnforceCompilationConstraints();
            InitializeComponent();
        }
        #endregion
    }
}
