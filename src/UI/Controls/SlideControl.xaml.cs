/*
 * Turns a left-docked tab control into slide-out panels that widen the MasterDialog that contains
 * it. The constructor starts with nothing selected. Loaded opens the first panel only when the
 * auto-open user option is set. Each later selection change reads the screen's DPI scale and
 * either collapses the dialog to its initial width or, when opening from the collapsed state,
 * widens it. It can then fit a zoom control inside the panel.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using AlroVex.SI.UI.Windows.SlidePanels;

namespace AlroVex.SI.UI.Controls;

public class SlideControl : TabControl
{
    static SlideControl()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(SlideControl), new FrameworkPropertyMetadata(typeof(SlideControl)));
    }

    public SlideControl()
    {
        SelectedIndex = -1;
        TabStripPlacement = Dock.Left;
        Loaded += SlideControl_Loaded;
    }

    private void SlideControl_Loaded(object sender, RoutedEventArgs e)
    {
        if (!UserSettingsManager.UserOptions.Is_in_dialog_displays_auto_opened)
        {
            return;
        }

        if (Items != null && Items.Count > 0)
        {
            SelectedItem = Items[0] as TabItem;
        }
    }

    protected override void OnSelectionChanged(SelectionChangedEventArgs e)
    {
        base.OnSelectionChanged(e);
        // A tab control selects its first panel as soon as it has items; that choice is undone
        // until the control is loaded, so SlideControl_Loaded alone opens one, as the setting asks.
        if (!IsLoaded)
        {
            SelectedIndex = -1;
            return;
        }

        var source = PresentationSource.FromVisual(this);
        var scale = 1d;
        if (source != null)
        {
            // M11 is the horizontal device-pixel factor; at 150% scaling it is 1.5, so a
            // 2880-pixel working area becomes 1920 device-independent units for Width.
            scale = source.CompositionTarget.TransformToDevice.M11;
        }

        var masterDialog = this.FindAncestor<MasterDialog>();
        var dialogScreen = masterDialog.GetDialogScreen();
        var item = SelectedItem as SlidePanel;

        // This also runs when the selected item is not a SlidePanel, so the dialog collapses and
        // cannot be resized.
        if (item == null)
        {
            masterDialog.IsSlidePanelVisible = false;
            masterDialog.MinWidth = masterDialog.InitialWidth;
            masterDialog.Width = masterDialog.InitialWidth;
            masterDialog.ResizeMode = ResizeMode.NoResize;
            return;
        }

        var panel = item.Content as FrameworkElement;

        // No removed items means no panel was open before, so the dialog grows only on first
        // opening; switching between panels keeps its current width.
        if (!e.RemovedItems.Cast<object>().Any())
        {
            masterDialog.IsSlidePanelVisible = true;
            masterDialog.MinWidth = masterDialog.InitialWidth + panel.MinWidth;
            // A saved width is added to the base, e.g. 400 + 600 gives 1000; with none saved, the
            // dialog spans the screen's working area from the screen's left edge.
            if (UserSettingsManager.UserWorkspace.Slide_Panel_Width > 0)
            {
                masterDialog.Width = masterDialog.InitialWidth + UserSettingsManager.UserWorkspace.Slide_Panel_Width;
            }
            else
            {
                masterDialog.Width = dialogScreen.WorkingArea.Width / scale;
                masterDialog.Left = dialogScreen.Bounds.Left / scale;
            }

            masterDialog.ResizeMode = ResizeMode.CanResize;
            masterDialog.HideMinimizeAndMaximizeButtons();
        }

        // Forces layout now so that ScaleToFit below works on the panel's real size.
        panel.UpdateLayout();
        if (!item.FitOnLoad)
        {
            return;
        }

        var zoomAndPanControl = panel.FindChildren<ZoomAndPan.ZoomAndPanControl>(10, 0).FirstOrDefault();
        if (zoomAndPanControl != null)
        {
            zoomAndPanControl.ScaleToFit();
        }
    }

    /// <summary>
    /// Walks the visual tree depth-first and stops descending at each match, so a T nested inside
    /// another T is not returned.
    /// </summary>
    public static System.Collections.Generic.IEnumerable<T> GetVisualChild<T>(DependencyObject visual) where T : DependencyObject
    {
        foreach (var child in Enumerable.Range(0, VisualTreeHelper.GetChildrenCount(visual))
                     .Select(i => VisualTreeHelper.GetChild(visual, i))
                     .OfType<DependencyObject>())
        {
            if (child is T typedChild)
            {
                yield return typedChild;
            }
            else
            {
                foreach (var grandChild in GetVisualChild<T>(child))
                {
                    yield return grandChild;
                }
            }
        }
    }
}
