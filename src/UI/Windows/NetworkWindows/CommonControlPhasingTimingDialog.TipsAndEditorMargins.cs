using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.NetworkWindows;

/// <summary>
/// Interaction logic for dlg_CommonControlPhasingTiming.xaml.
/// </summary>
public partial class CommonControlPhasingTimingDialog : MasterNetworkBasedDialog, INotifyPropertyChanged
{
    /// <summary>
    /// Event fires when a property value changes.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged;


    /// <summary>
    /// Event fires if user checks the 'tips' toggle button.
    /// </summary>
    /// <param name="sender">Object triggering event.</param>
    /// <param name="e">Event arguments.</param>
    private void togglebuttontips_Checked(object sender, RoutedEventArgs e)
        => dialogtips_bd.Visibility = Visibility.Visible;


    /// <summary>
    /// Event fires if user unchecks the 'tips' toggle button.
    /// </summary>
    /// <param name="sender">Object triggering event.</param>
    /// <param name="e">Event arguments.</param>
    private void togglebuttontips_Unchecked(object sender, RoutedEventArgs e)
        => dialogtips_bd.Visibility = Visibility.Collapsed;


    /// <summary>
    /// Event fires if user checks the 'tips' toggle button.
    /// </summary>
    /// <param name="sender">Object triggering event.</param>
    /// <param name="e">Event arguments.</param>
    private void togglebuttontips1_Checked(object sender, RoutedEventArgs e)
        => dialogtips1_bd.Visibility = Visibility.Visible;


    /// <summary>
    /// Event fires if user unchecks the 'tips' toggle button.
    /// </summary>
    /// <param name="sender">Object triggering event.</param>
    /// <param name="e">Event arguments.</param>
    private void togglebuttontips1_Unchecked(object sender, RoutedEventArgs e)
        => dialogtips1_bd.Visibility = Visibility.Collapsed;


    /// <summary>
    /// Event fires if user checks the 'tips' toggle button.
    /// </summary>
    /// <param name="sender">Object triggering event.</param>
    /// <param name="e">Event arguments.</param>
    private void togglebuttontips2_Checked(object sender, RoutedEventArgs e)
        => dialogtips2_bd.Visibility = Visibility.Visible;


    /// <summary>
    /// Event fires if user unchecks the 'tips' toggle button.
    /// </summary>
    /// <param name="sender">Object triggering event.</param>
    /// <param name="e">Event arguments.</param>
    private void togglebuttontips2_Unchecked(object sender, RoutedEventArgs e)
        => dialogtips2_bd.Visibility = Visibility.Collapsed;


    /// <summary>
    /// Set phase editors' margins so they align with the columns/rows above/left of them.
    /// </summary>
    private void SetEditorMargins()
    {
        if(!tabitemSequenceEditor.IsSelected)
            return;

        // Editors are found by type among the grid's children, so only PhaseEditor instances
        // placed directly in siteGrid take part in the alignment.
        IEnumerable<PhaseEditor> editors = siteGrid.Children.OfType<PhaseEditor>();

        // Align phases
        IEnumerable<IGrouping<int, PhaseEditor>> edgroups = editors.GroupBy(ed => Grid.GetRow(ed));
        foreach(var ed in edgroups)
        {
            double height = 0d;
            try
            {
                // The centre is measured by mapping point (100,100) of centreImage through screen
                // coordinates into siteGrid space, so editors in different cells compare on one
                // axis. PointToScreen throws when a visual is not connected to a presentation
                // source, which the catch below turns into an early exit.
                foreach(var e in ed)
                    height = Math.Max(height, siteGrid.PointFromScreen(e.siteDisplay.centreImage.PointToScreen(new Point(100, 100))).Y);
            }
            catch
            {
                // Returning leaves every remaining row and all columns unchanged for this pass.
                return;
            }

            // A zero maximum means no editor in the row gave a positive centre, so the row is left
            // as it is.
            if(height == 0d)
                continue;

            foreach(PhaseEditor e in ed)
            {
                Thickness t = e.Margin;
                // The margin grows by the gap to the lowest centre in the row. For example,
                // centres at 40 and 55 give the first editor 15 more top margin and the second
                // none. The margin is added to, not reset, so each call works from the current
                // layout.
                t.Top += height - siteGrid.PointFromScreen(e.siteDisplay.centreImage.PointToScreen(new Point(100, 100))).Y;
                e.Margin = t;
            }
        }

        // Columns are aligned after rows, and this pass only changes Left margins, so the Top
        // changes made above stay as they are.
        foreach(var ed in editors.GroupBy(ed => Grid.GetColumn(ed)))
        {
            double width = 0d;
            try
            {
                foreach(var e in ed)
                    width = Math.Max(width, siteGrid.PointFromScreen(e.siteDisplay.centreImage.PointToScreen(new Point(100, 100))).X);
            }
            catch
            {
                return;
            }

            if(width == 0d)
                continue;

            foreach(PhaseEditor e in ed)
            {
                // Column 0 holds the phase number and never gets a left shift, though it still
                // counts toward the column maximum.
                if(Grid.GetColumn(e) <= 0)
                    continue;   // Skip phase #

                Thickness t = e.Margin;
                t.Left += width - siteGrid.PointFromScreen(e.siteDisplay.centreImage.PointToScreen(new Point(100, 100))).X;
                e.Margin = t;
            }
        }
    }
}
