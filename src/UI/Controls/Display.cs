/*
 * Hosts a Site drawing inside a content control and lets the user copy, print-preview or print it
 * through the standard application commands. A Site change flows from the dependency property
 * through a static callback to an overridable instance hook, so derived displays can react when
 * the Site is replaced. The outline properties carry styling values with their own defaults, and a
 * mouse press anywhere in the control first moves focus to it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls;

public class Display : ContentControl
{
    #region  Dependency properties =========================================

    /// <summary>
    /// Changes reach SitePropertyChanged below; the default value is null, so no Site is shown
    /// until one is set.
    /// </summary>
    public static readonly DependencyProperty SiteProperty = DependencyProperty.Register("Site", typeof(Site), typeof(Display), new UIPropertyMetadata(null, SitePropertyChanged));
    /// <summary>
    /// Defaults: transparent fill, black stroke 0.5 units thick, with rounded corner joins.
    /// </summary>
    public static readonly DependencyProperty SiteOutlineFillProperty = DependencyProperty.Register("SiteOutlineFill", typeof(Brush), typeof(Display), new UIPropertyMetadata(Brushes.Transparent));
    public static readonly DependencyProperty SiteOutlineStrokeProperty = DependencyProperty.Register("SiteOutlineStroke", typeof(Brush), typeof(Display), new UIPropertyMetadata(Brushes.Black));
    public static readonly DependencyProperty SiteOutlineStrokeThicknessProperty = DependencyProperty.Register("SiteOutlineStrokeThickness", typeof(double), typeof(Display), new UIPropertyMetadata(0.5));
    public static readonly DependencyProperty SiteOutlineStrokeLineJoinProperty = DependencyProperty.Register("SiteOutlineStrokeLineJoin", typeof(PenLineJoin), typeof(Display), new UIPropertyMetadata(PenLineJoin.Round));

    /// <summary>
    /// Forwards the change to the instance, where args.OldValue and args.NewValue hold the previous
    /// and new Site.
    /// </summary>
    private static void SitePropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args) => (obj as Display).SitePropertyChanged(args);
    
    #endregion


    public Display()
    {
        // These bindings handle the commands when they are routed to this control, so menu items
        // or shortcuts act on this drawing.
        CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, CopyExecuted, CanCopyExecute));
        CommandBindings.Add(new CommandBinding(ApplicationCommands.PrintPreview, PrintPreviewExecuted, CanPrintPreviewExecute));
        CommandBindings.Add(new CommandBinding(ApplicationCommands.Print, PrintExecuted, CanPrintExecute));
    }


    #region  Properties =====================================================

    public Site Site { get => (Site)GetValue(SiteProperty); set => SetValue(SiteProperty, value); }

    public Brush SiteOutlineFill { get => (Brush)GetValue(SiteOutlineFillProperty); set => SetValue(SiteOutlineFillProperty, value); }

    public Brush SiteOutlineStroke { get => (Brush)GetValue(SiteOutlineStrokeProperty); set => SetValue(SiteOutlineStrokeProperty, value); }

    public double SiteOutlineStrokeThickness { get => (double)GetValue(SiteOutlineStrokeThicknessProperty); set => SetValue(SiteOutlineStrokeThicknessProperty, value); }

    public PenLineJoin SiteOutlineStrokeLineJoin { get => (PenLineJoin)GetValue(SiteOutlineStrokeLineJoinProperty); set => SetValue(SiteOutlineStrokeLineJoinProperty, value); }

    #endregion

    #region  Methods ========================================================

    private void CopyExecuted(object sender, ExecutedRoutedEventArgs e) => ClipboardEngine.ClipboardCopyFrameworkVisualAsBitmap(this);

    /// <summary>
    /// Copy, preview and print are always enabled, even when Site is null.
    /// </summary>
    private void CanCopyExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = true;

    private void PrintPreviewExecuted(object sender, ExecutedRoutedEventArgs e) => PrinterEngine.PrintPreviewFrameworkVisual(this);

    private void CanPrintPreviewExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = true;

    private void PrintExecuted(object sender, ExecutedRoutedEventArgs e) => PrinterEngine.PrintFrameworkVisual(this);

    private void CanPrintExecute(object sender, CanExecuteRoutedEventArgs e) => e.CanExecute = true;

    protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
    {
        // The base handler runs first, then focus is reassigned during the tunnelling phase,
        // before the press reaches child elements.
        base.OnPreviewMouseDown(e);

        ///// Remove focus from text entry boxes so that partial inputs are not committed
        
        FocusManager.SetFocusedElement(Application.Current.MainWindow, this);
    }

    /// <summary>
    /// Empty by default; overriders receive every Site change, including a change to null.
    /// </summary>
    protected virtual void SitePropertyChanged(DependencyPropertyChangedEventArgs args) { }

    #endregion

}
