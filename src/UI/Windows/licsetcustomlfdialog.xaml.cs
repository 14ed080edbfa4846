/*
 * A modal dialog that lets the user pick a custom license file. The chosen path lives in the
 * CustomLicFilePath dependency property, which starts empty. The browse handler writes into it
 * only when the file dialog is confirmed, and the OK and Cancel command handlers set DialogResult
 * so the caller can read the path afterwards.
 */
using System;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
namespace AlroVex.SI.UI.Windows;

public partial class LicSetCustomLFDialog : GeneralPurposeModelDialog
{
    public static readonly DependencyProperty CustomLicFilePathProperty;

    static LicSetCustomLFDialog()
    {
        // The default is string.Empty rather than null, so bound text and callers start with an
        // empty path.
        CustomLicFilePathProperty = DependencyProperty.Register("CustomLicFilePath", typeof(string), typeof(LicSetCustomLFDialog), new UIPropertyMetadata(string.Empty));
    }
    public LicSetCustomLFDialog()
    {
        this.InitializeComponent();
    }
    public string CustomLicFilePath
    {
        get
        {
            return base.GetValue(LicSetCustomLFDialog.CustomLicFilePathProperty) as string;
        }
        set
        {
            this.SetValue(LicSetCustomLFDialog.CustomLicFilePathProperty, value);
        }
    }

    private void buttonBrowse_Click(object sender, RoutedEventArgs e)
    {
        try
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Multiselect = false;
            // The filter text comes from application resources. If the key is missing, the cast
            // yields null.
            openFileDialog.Filter = Application.Current.TryFindResource("stringOpenCustomLicenseFileDialogFilter") as string;
            bool? result = openFileDialog.ShowDialog();
            // ShowDialog returns a nullable bool, and only true means a file was chosen.
            // Cancelling leaves the current path unchanged.
            if (result == true)
            {
                CustomLicFilePath = openFileDialog.FileName;
            }
        }
        catch (Exception ex)
        {
            // Failures while building or showing the file dialog are reported in a message box
            // instead of propagating out of the click handler.
            ShowErrorMessage(ex.Message);
        }
    }

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Setting DialogResult on a window opened with ShowDialog closes it and hands this value
        // back to the caller.
        base.DialogResult = true;
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        base.DialogResult = false;
    }

    private void ShowErrorMessage(string msg)
    {
        MessageBox.Show(this, msg, base.TryFindResource("msgboxtextErrorCaption") as string, MessageBoxButton.OK, MessageBoxImage.Error);
    }
}
