using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls;

/// <summary>
/// A modified <see cref="Window"/> subclass that provides shared functionality for dialogs that edit sequence data.
/// </summary>
public class MasterSequenceBasedDialog : MasterPopupDialog {
  /// <summary>
  /// Identifies the <see cref="Sequence"/> property.
  /// </summary>
  public static readonly DependencyProperty SequenceProperty = DependencyProperty.Register("Sequence", typeof(Sequence),
      typeof(MasterSequenceBasedDialog), new UIPropertyMetadata(null, SequencePropertyChanged));

  /// <summary>
  /// Responds to changes in the <see cref="SequenceProperty"/> dependency property.
  /// </summary>
  /// <param name="obj">The object for which the property has changed.</param>
  /// <param name="args">Information about the property that changed and its value.</param>
  private static void SequencePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) {
      (obj as MasterSequenceBasedDialog).SequencePropertyChanged(args);
    }

  /// <summary>
  /// Constructor.
  /// </summary>
  public MasterSequenceBasedDialog()
    : base() {

  }

  /// <summary>
  /// Gets or sets the sequence of settings being edited in this dialog.
  /// </summary>
  public Sequence Sequence {
    // Sequence has no default value, so it stays null until the caller assigns it.
    // SequencePropertyChanged is the place where derived dialogs react to the value they are
    // given.
    get => (Sequence)GetValue(SequenceProperty);
    set => SetValue(SequenceProperty, value);
  }

  /// <summary>
  /// Override this method to respond to changes to the <see cref="Sequence"/> property.
  /// </summary>
  /// <param name="args">Event arguments.</param>
  protected virtual void SequencePropertyChanged(DependencyPropertyChangedEventArgs args) {
  }

  /// <summary>
  /// A helper method that propagates any user changes back to the project data.
  /// </summary>
  protected override void DoAcceptChanges() {
    // Adds nothing yet to the base behaviour, which marks the owning dialog edited, requires a
    // project and submits changes to the main window.
    base.DoAcceptChanges();
  }
}
