using System.Windows;
using System.Windows.Input;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Resources;

namespace AlroVex.SI.UI.Windows;

// This code refers to the associated XAML document:
// x-path:AlroVex.SI.UI/windows/AssignODVolumeBinModifiedMsgDialog.xaml

/// <summary>
/// Dialog for user to select the treatment when re-assigning an OD volume between a modified bin and
/// another subarea within the same a link.
/// </summary>
public partial class AssignODVolumeBinModifiedMsgDialog : GeneralPurposeModelDialog
{
    private int _option;

    #region Dependency properties

    /// <summary>
    /// Identifies the visibility of the confirmation icon.
    /// </summary>
    public static readonly DependencyProperty IconVisibilityProperty =
        DependencyProperty.Register("IconVisibility", typeof(Visibility), typeof(AssignODVolumeBinModifiedMsgDialog),
            new UIPropertyMetadata(Visibility.Visible));

    /// <summary>
    /// The confirmation image binds to this through ElementName=dialog.
    /// </summary>
    public Visibility IconVisibility
    {
        get { return (Visibility)GetValue(IconVisibilityProperty); }
        set { SetValue(IconVisibilityProperty, value); }
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Constructor
    /// </summary>
    public AssignODVolumeBinModifiedMsgDialog(string message, bool isThirdOptionVisible)
    {
        // Must match the first radio button, which the XAML preselects. Checked fires only when a
        // button becomes checked, so if the user never clicks, no handler runs and this default
        // stands.
        _option = 1; //Option 1 always chosen by default
        InitializeComponent();
        textblockConfirmMsg.Text = message;
        // Collapsed also frees the row's space. While hidden, option 3 cannot be chosen, so
        // OptionSelected stays 1 or 2.
        radioButtonModified3.Visibility = isThirdOptionVisible ? Visibility.Visible : Visibility.Collapsed;
    }

    public bool ShowConfirmationMsg => true;

    /// <summary>
    /// Always 1, 2 or 3 and kept even after Cancel. Callers should check the dialog result before
    /// using it.
    /// </summary>
    public int OptionSelected => _option;

    #endregion

    #region Private methods

    /// <summary>
    /// Handles the ExecutedRoutedEventArgs event of the commandOK control (i.e. Save=>OK).
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="ExecutedRoutedEventArgs"/>
    /// instance containing the event data.
    /// </param>
    private void commandOK_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        buttonClicked = DlgResults.YES;
        // Setting DialogResult throws InvalidOperationException unless the window was opened with
        // ShowDialog.
        DialogResult = true;
        Close();
    }

    /// <summary>
    /// Handles the ExecutedRoutedEventArgs event of the commandCancel control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="ExecutedRoutedEventArgs"/>
    /// instance containing the event data.
    /// </param>
    private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        buttonClicked = DlgResults.CANCEL;
        DialogResult = false;
        Close();
    }

    /// <summary>
    /// Handles the ExecutedRoutedEventArgs event of the commandYes control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.
    /// </param>
    private void commandYes_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        // Unlike OK, this leaves DialogResult unset, so callers of the Yes/No path must read
        // buttonClicked.
        buttonClicked = DlgResults.YES;
        Close();
    }
    /// <summary>
    /// Handles the ExecutedRoutedEventArgs event of the commandNo control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="ExecutedRoutedEventArgs"/> instance containing the event data.
    /// </param>
    private void commandNo_Executed(object sender, ExecutedRoutedEventArgs e)
    {
        buttonClicked = DlgResults.NO;
        Close();
    }

    /// <summary>
    /// Handles the Loaded event of the Window control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">
    /// The <see cref="System.Windows.RoutedEventArgs"/> instance containing the event data.
    /// </param>
    private void dialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
    }

    /// <summary>
    /// The shared GroupName keeps one button checked, so the last Checked handler to run holds the
    /// choice.
    /// </summary>
    private void radioButtonOption1_Checked(object sender, RoutedEventArgs e)
    {
        _option = 1;
    }

    private void radioButtonOption2_Checked(object sender, RoutedEventArgs e)
    {
        _option = 2;
    }

    private void radioButtonOption3_Checked(object sender, RoutedEventArgs e)
    {
        _option = 3;
    }

    #endregion
}
