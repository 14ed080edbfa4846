/*
 * Window code-behind that loads its XAML content, then calls ManualInitialization and discards
 * whatever it returns.
 */
using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Windows;

public partial class TripMatrixAnalysisWindow : MasterAssignBasedDialog
{
    public TripMatrixAnalysisWindow()
    {
        InitializeComponent();
        _ = ManualInitialization();
    }
}
