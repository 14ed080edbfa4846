using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// A <see cref="System.Windows.Window"/> control for data entry or error reporting.
/// </summary>
/// <remarks>
/// This control is a modified version of the <see cref="System.Windows.Window"/> control.
/// </remarks>
public class MasterPopupDialog : Window {
  /// <summary>
  /// The <see cref="System.Windows.DependencyProperty"/> for the <see cref="DialogEdited"/> property.
  /// </summary>
  public static readonly DependencyProperty DialogEditedProperty;

  /// <summary>
  /// The <see cref="System.Windows.DependencyProperty"/> for the <see cref="DialogImageSource"/> property.
  /// </summary>
  public static readonly DependencyProperty DialogImageSourceProperty;

  /// <summary>
  /// The <see cref="System.Windows.DependencyProperty"/> for the <see cref="ProjectContext"/> property.
  /// </summary>
  public static readonly DependencyProperty ProjectContextProperty;

  /// <summary>
  /// Storage space for the <see cref="OkDialogCommand"/> property.
  /// </summary>
  private static RoutedUICommand _okdialogCommand;

  /// <summary>
  /// Storage space for the <see cref="HelpDialogCommand"/> property.
  /// </summary>
  private static RoutedUICommand _helpdialogCommand;

  /// <summary>
  /// Handles the <see cref="DialogEditedProperty"/> dependency property being changed.
  /// </summary>
  /// <param name="obj">The object for which the property has changed.</param>
  /// <param name="args">Information about the property that changed and its value.</param>
  private static void DialogEditedPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
      (obj as MasterPopupDialog).DialogEditedPropertyChanged(args);
    }

  /// <summary>
  /// Handles the <see cref="DialogImageSourceProperty"/> dependency property being changed.
  /// </summary>
  /// <param name="obj">The object for which the property has changed.</param>
  /// <param name="args">Information about the property that changed and its value.</param>
  private static void DialogImageSourcePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
      (obj as MasterPopupDialog).DialogImageSourcePropertyChanged(args);
    }

  /// <summary>
  /// Handles the <see cref="ProjectContextProperty"/> dependency property being changed.
  /// </summary>
  /// <param name="obj">The object for which the property has changed.</param>
  /// <param name="args">Information about the property that changed and its value.</param>
  private static void ProjectContextPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
      (obj as MasterPopupDialog).ProjectContextPropertyChanged(args);
    }

  /// <summary>
  /// Event handler for <see cref="OkDialogCommand"/> custom command.
  /// </summary>
  /// <param name="sender">Object where the event handler is attached.</param>
  /// <param name="args">Event arguments.</param>
  private static void OnOkDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args) {
      // The command parameter must be the dialog itself, usually bound as the button's
      // CommandParameter. With no parameter, or a different one, the command does nothing. The
      // dialog closes only when validation passes.
      if ((args.Parameter as MasterPopupDialog) is MasterPopupDialog dialog && dialog.DoValidateChanges()) {
        dialog.DialogResult = true;
        dialog.Close();
      }
    }

  /// <summary>
  /// Event handler for <see cref="HelpDialogCommand"/> custom command.
  /// </summary>
  /// <param name="sender">Object where the event handler is attached.</param>
  /// <param name="args">Event arguments.</param>
  private static void OnHelpDialogCommandExecuted(object sender, ExecutedRoutedEventArgs args) {
    if (args.Parameter is MasterPopupDialog) {
      (args.Parameter as MasterPopupDialog).DoHelp();
    }
  }

  /// <summary>
  /// The command that confirms the dialog.
  /// </summary>
  public static RoutedUICommand OkDialogCommand => _okdialogCommand;

  /// <summary>
  /// The command that triggers a help request.
  /// </summary>
  public static RoutedUICommand HelpDialogCommand => _helpdialogCommand;

  /// <summary>
  /// Static constructor.
  /// </summary>
  static MasterPopupDialog() {
    // Initialise dependency properties
    DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(MasterPopupDialog),
      new UIPropertyMetadata(false, DialogEditedPropertyChanged));
    DialogImageSourceProperty = DependencyProperty.Register("DialogImageSource", typeof(ImageSource), typeof(MasterPopupDialog),
      new UIPropertyMetadata(null, DialogImageSourcePropertyChanged));
    ProjectContextProperty = DependencyProperty.Register("ProjectContext", typeof(SIProjectDB), typeof(MasterPopupDialog),
      new UIPropertyMetadata(null, ProjectContextPropertyChanged));

    // Initialise custom commands
    _okdialogCommand = new RoutedUICommand("OKDialogCommand", "OKDialogCommand", typeof(MasterPopupDialog));
    _helpdialogCommand = new RoutedUICommand("HelpDialogCommand", "HelpDialogCommand", typeof(MasterPopupDialog));

    // Redefine style for this window class
    DefaultStyleKeyProperty.OverrideMetadata(typeof(MasterPopupDialog),
      new FrameworkPropertyMetadata(typeof(MasterPopupDialog)));

    // Register command bindings
    CommandManager.RegisterClassCommandBinding(typeof(Button),
      new CommandBinding(_okdialogCommand, OnOkDialogCommandExecuted));
    // Class bindings on Button let any button in any dialog run these commands without per-window
    // bindings, which is why the target dialog travels in the command parameter.
    CommandManager.RegisterClassCommandBinding(typeof(Button),
      new CommandBinding(_helpdialogCommand, OnHelpDialogCommandExecuted));
  }

  /// <summary>
  /// Constructor.
  /// </summary>
  public MasterPopupDialog()
    : base() {

    SourceUpdated += new EventHandler<DataTransferEventArgs>(MasterPopupDialog_SourceUpdated);
  }

  /// <summary>
  /// Handles the event raised when the source of the data bindings updates.
  /// </summary>
  /// <param name="sender">Source object for the event.</param>
  /// <param name="e">Event arguments.</param>
  private void MasterPopupDialog_SourceUpdated(object sender, DataTransferEventArgs e) {
    // Any binding that writes back to its source marks the dialog edited. This needs
    // NotifyOnSourceUpdated on the binding, because SourceUpdated is raised only then. The flag is
    // set once and cleared only by DoAcceptChanges.
    if (!DialogEdited) {
      SetValue(DialogEditedProperty, true);
    }
  }

  /// <summary>
  /// Gets a boolean value indicating if the user has made any changes to the scenario parameters during this settings editing session.
  /// </summary>
  public bool DialogEdited => (bool)GetValue(DialogEditedProperty);

  /// <summary>
  /// Gets or sets an image displayed in the non-client area of the dialog window.
  /// </summary>
  public ImageSource DialogImageSource {
    get => (ImageSource)GetValue(DialogImageSourceProperty);
    set => SetValue(DialogImageSourceProperty, value);
  }

  /// <summary>
  /// Gets or sets the project behind the dialog.
  /// </summary>
  public SIProjectDB ProjectContext {
    get => (SIProjectDB)GetValue(ProjectContextProperty);
    set => SetValue(ProjectContextProperty, value);
  }

  /// <summary>
  /// Override this method to respond to changes to the <see cref="DialogEdited"/> property.
  /// </summary>
  /// <param name="args">Event arguments.</param>
  protected virtual void DialogEditedPropertyChanged(DependencyPropertyChangedEventArgs args) {
  }

  /// <summary>
  /// Override this method to respond to changes to the <see cref="DialogImageSource"/> property.
  /// </summary>
  /// <param name="args">Event arguments.</param>
  protected virtual void DialogImageSourcePropertyChanged(DependencyPropertyChangedEventArgs args) {
  }

  /// <summary>
  /// Override this method to respond to changes to the <see cref="ProjectContext"/> property.
  /// </summary>
  /// <param name="args">Event arguments.</param>
  protected virtual void ProjectContextPropertyChanged(DependencyPropertyChangedEventArgs args) {
  }

  /// <summary>
  /// A method that performs processing when the window is activated.
  /// </summary>
  /// <param name="e">Arguments for the event that invoked this method.</param>
  protected override void OnActivated(EventArgs e) {
    base.OnActivated(e);

    if (Owner != null) {
      if (Owner.Owner is MainWindow parent) {
        // Re-read on every activation, so the dialog always shows the project currently held by
        // the main window and ProjectContextPropertyChanged runs whenever that project differs.
        SetValue(ProjectContextProperty, parent.ProjectContext);

        return;
      }
    }

    // Reached when the dialog has no owner or its owner's owner is not the main window. Every
    // activation, including a return from another window, runs this check, so the dialog must be
    // opened from a child dialog of the main window.
    throw new InvalidOperationException();
  }

  /// <summary>
  /// Validates dialog inputs and reports any issues.
  /// </summary>
  protected virtual bool DoValidateChanges() {
    // By default everything passes. Derived dialogs override this to block OK and Escape until
    // their input is valid.
    return true;
  }

  /// <summary>
  /// Check edit fields to identify any errors.
  /// </summary>
  protected virtual bool HasInputError(DependencyObject obj) {
    foreach (object item in LogicalTreeHelper.GetChildren(obj)) {
      // Hidden or collapsed elements, and everything below them, are skipped, so invalid input in
      // hidden fields does not block the dialog.
      if (item is UIElement element && element.Visibility is Visibility.Visible) {
        // A ValidatedNumericBox is treated as a leaf, and only its own error state counts. Other
        // elements are searched recursively, and the first error found ends the search.
        if (item is ValidatedNumericBox) {
          if (Validation.GetHasError((DependencyObject)item)) {
            return true;
          }
        } else if (HasInputError(element)) {
          return true;
        }
      }
    }
    return false;
  }

  /// <summary>
  /// A helper method that propagates any user changes back to the project data.
  /// </summary>
  protected virtual void DoAcceptChanges() {
    // The edited flag is handed to the owning dialog before the project check below, so the parent
    // is marked edited even when this method then throws.
    if (DialogEdited && Owner is MasterDialog dialog) {
      dialog.DialogEdited = true;
    }

    // Changes cannot be submitted without a project. OnActivated sets one, so a dialog closed
    // before it is ever activated ends here with an exception.
    if (ProjectContext == null) {
      throw new InvalidOperationException();
    }

    if (DialogEdited) {
      // Any failure while submitting is reported to the user. DialogEdited then stays true, and
      // the reset below runs only when the submit succeeds.
      try {
        // Pass changes to the main window
        (Application.Current.MainWindow as MainWindow).SubmitDataChanges(null);

        // The dialog state has changed
        SetValue(DialogEditedProperty, false);
      } catch (Exception ex) {
        MessageBox.Show(ex.Message, Title, MessageBoxButton.OK, MessageBoxImage.Error);
      }
    }
  }

  /// <summary>
  /// Handles requests to obtain help for the current dialog.
  /// </summary>
  protected virtual void DoHelp() {
    // Nothing is shown when no help string is set on the dialog. The string is used as a page name
    // inside the help file named by the stringHelpFilename resource.
    if (GetValue(HelpProvider.HelpStringProperty) is string help && !string.IsNullOrEmpty(help)) {
      System.Windows.Forms.Help.ShowHelp(null, Application.Current.TryFindResource("stringHelpFilename") as string, $"{help}.html");
    }
  }

  /// <summary>
  /// The method that handles the closure of the window.
  /// </summary>
  /// <param name="e">Arguments for the event that invoked this method.</param>
  protected override void OnClosed(EventArgs e) {
    base.OnClosed(e);

    // The data editing session is ending
    (Owner.Owner as MainWindow).ApplicationStatus = 16;    // Session ending (busy), as MasterDialog sets it

    // Runs between the two status changes, so the main window reports SessionEnding while changes
    // are submitted and Idle afterwards. Both steps expect Owner.Owner to be the main window, as
    // OnActivated requires.
    DoAcceptChanges();

    // The data editing session has completed
    (Owner.Owner as MainWindow).ApplicationStatus = 0;    // Idle
  }

  /// <summary>
  /// Provides custom processing when a key-down event is received.
  /// </summary>
  /// <param name="e">The event object containing data about the event.</param>
  protected override void OnKeyDown(KeyEventArgs e) {
    base.OnKeyDown(e);

    // Escape does not cancel. It validates and then closes, and closing submits any edits through
    // OnClosed, so Escape keeps changes like the OK command does.
    if (e.Key == Key.Escape) {
      e.Handled = true;

      // Apply changes
      if (DoValidateChanges()) {
        Close();
      }
    }
  }
}
