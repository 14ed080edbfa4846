namespace AlroVex.SI.UI.Windows;

using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;

/// <summary>
/// OutputToPdfFilenameConflictDialog.xaml:
/// Gives the user a choice of options for manipulating the file name in 
/// an attempt to prevent a possible filename conflict when generating
/// a PDF file.
/// </summary>
public partial class OutputToPdfFilenameConflictDialog 
    : GeneralPurposeModelDialog, INotifyPropertyChanged
{
    #region Private fields

    // Backings
    private string message;

    private bool replaceFiles;

    private bool isSingleConflict;

    #endregion

    #region Constructor

    /// <summary>
    /// Constructor of the ouput to PDF file name conflict dialog
    /// </summary>
    public OutputToPdfFilenameConflictDialog()
    {
        Message = "File(s) with the same name already exist.";
        // False means numbered file names. This matches the second radio button, which the XAML
        // checks by default; the replace button's TwoWay binding sets this to true only when the
        // user picks it.
        this.ReplaceFiles = false;
        // Message and ReplaceFiles are set before InitializeComponent, so the bindings pick up
        // their values when they are created rather than depending on a later change event.
        InitializeComponent();
    }

    /// <summary>
    /// Constructor of the ouput to PDF file name conflict dialog with 
    /// passed message
    /// </summary>
    public OutputToPdfFilenameConflictDialog(string msg)
    {
        Message = msg;
        this.ReplaceFiles = false;
        InitializeComponent();
    }

    #endregion
    #region Properties

    /// <summary>
    /// Message that appears at the top of the dialog
    /// </summary>
    public string Message
    {
        get => this.message;
        set
        {
            this.message = value;
            // The Message TextBlock binds by ElementName, so without this event a message set
            // after construction would not appear.
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Whether to replace the file with the same name, or generate a
    /// different file name
    /// </summary>          
    public bool ReplaceFiles
    {
        get => this.replaceFiles;
        set
        {
            this.replaceFiles = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// whether there is only a single file conflict - affects the message
    /// and the choices available to the user.
    /// </summary>
    public bool IsSingleConflict
    {
        get => this.isSingleConflict;
        set
        {
            this.isSingleConflict = value;
            OnPropertyChanged();
            // The two radio captions are computed from IsSingleConflict and have no setters of
            // their own, so their changes must be raised here or the XAML keeps the old plural or
            // singular wording.
            OnPropertyChanged(nameof(this.RadioReplaceString));
            OnPropertyChanged(nameof(this.RadioDifferentFileString));
        }
    }

    /// <summary>
    /// Provides the appropriate string to the XAML, based on whether
    /// there is a single filename conflict or more than one
    /// </summary>
    public string RadioReplaceString => this.IsSingleConflict
        ? "Replace existing file"
        : "Replace existing files";

    /// <summary>
    /// Provides the appropriate string to the XAML, based on whether
    /// there is a single filename conflict or more than one
    /// </summary>
    public string RadioDifferentFileString => this.IsSingleConflict
        ? "Save as a different file with a numbered suffix"
        : "Save as different files with numbered suffix";

    #endregion

    #region Event handlers

    /// <summary>
    /// Generic event handler to inform that a property has changed.
    /// Used for updating bindings
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// OnProperyChanged again.
    /// Used for updating bindings
    /// </summary>
    private void OnPropertyChanged(
        [CallerMemberName] string propertyName = "")
    {
        // Empty propertyName from a non-member caller tells WPF that all properties changed.
        this.PropertyChanged?.Invoke(
            this, new PropertyChangedEventArgs(propertyName));
    }

    #endregion
    #region Commands

    private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Setting DialogResult on a dialog shown with ShowDialog already closes it; Close is also
        // called so the window shuts if it was shown some other way.
        this.DialogResult = true;
        Close();
    }

    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        this.DialogResult = false;
        Close();
    }

    #endregion
}
