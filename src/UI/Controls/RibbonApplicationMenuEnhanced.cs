/*
 * Adds a drop-down flag, IsMyDropDownOpen, to the ribbon application menu, and that flag drives
 * the base IsDropDownOpen. Setting it true sizes the template's PART_Popup to the main window's
 * OuterGrid width and to the height left below the menu. It also publishes that height through
 * PopupHeight and clears ribbonMain's selected tab after saving it. Setting it false restores the
 * saved tab if nothing else has been selected. When the popup closes by itself, its Closed handler
 * resets the flag, so the same restore runs.
 */
using AlroVex.SI.UI.Windows;
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Selector = System.Windows.Controls.Primitives.Selector;

namespace AlroVex.SI.UI.Controls;

public class RibbonApplicationMenuEnhanced : System.Windows.Controls.Ribbon.RibbonApplicationMenu
{
    private static readonly string PopupTemplateName;

    public static readonly DependencyProperty IsMyDropDownOpenProperty;
    public static readonly DependencyProperty LabelForegroundProperty;
    private Popup _popup;
    private object _ribbonMainSelectedItem;

    public static readonly DependencyProperty PopupHeightProperty;

    public bool IsMyDropDownOpen
    {
        get => (bool)GetValue(IsMyDropDownOpenProperty);
        set => SetValue(IsMyDropDownOpenProperty, value);
    }

    public Brush LabelForeground
    {
        get => (Brush)GetValue(LabelForegroundProperty);
        set => SetValue(LabelForegroundProperty, value);
    }


    static RibbonApplicationMenuEnhanced()
    {
        PopupTemplateName = "PART_Popup";
        IsMyDropDownOpenProperty =
            DependencyProperty.Register(
                "IsMyDropDownOpen",
                typeof(bool),
                typeof(RibbonApplicationMenuEnhanced),
                new PropertyMetadata(false,
                    IsMyDropDownOpenPropertyChanged));

        LabelForegroundProperty =
            DependencyProperty.Register(
                "LabelForeground",
                typeof(Brush),
                typeof(RibbonApplicationMenuEnhanced),
                new PropertyMetadata(Brushes.Black));

        PopupHeightProperty =
            DependencyProperty.Register(
                "PopupHeight",
                typeof(double),
                typeof(RibbonApplicationMenuEnhanced),
                new PropertyMetadata((double)0));

        DefaultStyleKeyProperty.OverrideMetadata(typeof(RibbonApplicationMenuEnhanced),
            new FrameworkPropertyMetadata(typeof(RibbonApplicationMenuEnhanced)));
    }

    /// <summary>
    /// Forwards the dependency property change to the instance's overridable handler.
    /// </summary>
    private static void IsMyDropDownOpenPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
    {
        (obj as RibbonApplicationMenuEnhanced).IsMyDropDownOpenPropertyChanged(args);
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // Unhooks the previous popup when the template is reapplied, so a discarded popup no
        // longer resets the flag.
        if (_popup != null)
        {
            _popup.Closed -= _popup_Closed;
        }

        _popup = GetTemplateChild(PopupTemplateName) as Popup;
        if (_popup != null)
        {
            _popup.Closed += _popup_Closed;
        }
    }

    /// <summary>
    /// Changing the flag from true to false runs the property callback, which restores ribbonMain's
    /// selection.
    /// </summary>
    private void _popup_Closed(object sender, EventArgs e)
    {
        IsMyDropDownOpen = false;
    }

    protected virtual void IsMyDropDownOpenPropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        var mainWindow = Application.Current.MainWindow as MainWindow;

        if (IsMyDropDownOpen)
        {
            if (_popup != null)
            {
                _popup.Width = mainWindow.OuterGrid.ActualWidth;
                var pt = _popup.TransformToAncestor(mainWindow).Transform(new Point(0, 0));
                // With pt.Y 20, Height 30 and VerticalOffset 5, y is 55, so an OuterGrid 600 high
                // gives a popup height of 545.
                var y = pt.Y + Height + _popup.VerticalOffset;

                // If y exceeds OuterGrid's height, this height is held at zero.
                _popup.Height = Math.Max(0, mainWindow.OuterGrid.ActualHeight - y);

                PopupHeight = _popup.Height;

                // Saved so the closing branch can put the tab back.
                _ribbonMainSelectedItem = mainWindow.ribbonMain.SelectedItem;
                mainWindow.ribbonMain.SelectedItem = null;

                _popup.UpdateLayout();
            }
        }

        // Comes after the sizing, so the base menu opens a popup that already has its width and
        // height.
        IsDropDownOpen = IsMyDropDownOpen;

        if (!IsMyDropDownOpen)
        {
            // A tab selected while the menu was open is kept rather than replaced by the saved
            // one.
            if (mainWindow.ribbonMain.SelectedItem == null)
            {
                mainWindow.ribbonMain.SelectedItem = _ribbonMainSelectedItem;
            }
        }
    }

    public double PopupHeight
    {
        get => (double)GetValue(PopupHeightProperty);
        set => SetValue(PopupHeightProperty, value);
    }
}
