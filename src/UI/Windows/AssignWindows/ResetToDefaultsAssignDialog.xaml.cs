/*
 * Code-behind for a confirmation dialog. On load it copies the owner's icon when the owner is a
 * MasterDialog. OK marks that owner as edited and closes with a true result. Cancel closes without
 * setting a result.
 */
namespace AlroVex.SI.UI.Windows.AssignWindows;

using AlroVex.SI.UI.Controls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

public partial class ResetToDefaultsAssignDialog : GeneralPurposeModelDialog
{
    public ResetToDefaultsAssignDialog()
    {
        InitializeComponent();
    }

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        MasterDialog masterDialog = Owner as MasterDialog;
        if (masterDialog == null)
            return;
        Icon = masterDialog.Icon;
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // The owner's edited flag is set before closing. Without a MasterDialog owner, OK still
        // returns true but nothing is marked edited.
        MasterDialog masterDialog = Owner as MasterDialog;
        if (masterDialog != null)
            masterDialog.DialogEdited = true;

        // Assume success and close dialog.
        DialogResult = true;
        Close();
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Nothing to do, just close dialog.
        Close();
    }
}
