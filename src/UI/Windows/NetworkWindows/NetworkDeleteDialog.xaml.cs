/*
 * Holds the message, object name, a DeleteWithSites choice and a ShowOptions switch for a delete
 * confirmation window. The constructor stores these and resets DeleteWithSites to false before
 * InitializeComponent, so the values exist when the XAML is built. The caller reads DialogResult
 * and DeleteWithSites after the window closes.
 */
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Interaction logic for NetworkDeleteDialog.xaml
/// </summary>
public partial class NetworkDeleteDialog
{
    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public NetworkDeleteDialog(string message, string name = "", bool showOptions = true)
    {
        Message = message;
        ObjectName = name;
        DeleteWithSites = false;
        ShowOptions = showOptions;

        InitializeComponent();
    }

    #endregion

    #region Properties

    private bool _deleteWithSites;
    public bool DeleteWithSites
    {
        get => _deleteWithSites;
        set => _deleteWithSites = value;
    }

    private string message;
    public string Message
    {
        get => message;
        set => message = value;
    }

    private string name;
    public string ObjectName
    {
        get => name;
        set => name = value;
    }

    private bool showOptions;

    public bool ShowOptions
    {
        get => showOptions;
        set => showOptions = value;
    }

    #endregion

    #region Event handlers

    /// <summary>
    /// CommandOK_Executed
    /// </summary>
    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Setting DialogResult ends a ShowDialog call with that result, and WPF allows it only on
        // a window opened with ShowDialog; Cancel stores false the same way.
        DialogResult = true;
        Close();
    }

    /// <summary>
    /// CommandCancel_Executed
    /// </summary>
    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        DialogResult = false;
        Close();
    }

    #endregion
}
