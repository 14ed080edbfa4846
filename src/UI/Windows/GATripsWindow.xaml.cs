/*
 * WPF code-behind for another MasterAssignBasedDialog; its constructor runs a protection check and
 * then builds the window from XAML.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace AlroVex.SI.UI.Windows
{
    public partial class GATripsWindow : MasterAssignBasedDialog
    {
        #region Constructors and window loading
        public GATripsWindow()
        {
            // Keep this call ahead of InitializeComponent so the check runs before any control
            // exists.
            ProtectionService.EnforceCompilationConstraints();
            InitializeComponent();
        }        
        #endregion
    }
}
