/*
 * Builds the phase sequence view for the selected sequence of the CCG: for each phase it draws one
 * bordered panel that shows every network site's version of that phase. Refresh is triggered by
 * changes to the CCG, the editing flag, the movement class or selection. It throws away the
 * previous displays and rebuilds them from scratch. Sites are placed in rows by
 * ClusterSitesHorizontally, which splits them on large vertical gaps in their layout and orders
 * each row left to right.
 */
namespace AlroVex.SI.UI.Windows.SlidePanels.CCG;

using System;
using System.Collections.Generic;
using Controls;
using Data;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Controls;
using ZoomAndPan;
using AlroVex.SI.Resources;

/// <summary>
/// Interaction logic for CCGPhaseSequenceSlidePanel.xaml
/// </summary>
public partial class CCGPhaseSequenceSlidePanel
{
    #region Fields

    // Movement class dependency property
    public static DependencyProperty MovementClassProperty;

    // Current phase displays
    List<FrameworkElement> currentPhaseDisplays;
    #endregion

    #region Constructor
    /// <summary>
    /// Register the dependency properties.
    /// </summary>
    static CCGPhaseSequenceSlidePanel()
    {
        // The change callback casts the sender to this panel and forwards to
        // OnMovementClassChanged, so any new MovementClass value rebuilds the displays.
        MovementClassProperty = DependencyProperty.Register(
            "MovementClass",
            typeof(Movement_class),
            typeof(CCGPhaseSequenceSlidePanel),
            new PropertyMetadata(new PropertyChangedCallback((s, e) => ((CCGPhaseSequenceSlidePanel)s).OnMovementClassChanged(e))));
    }

    /// <summary>
    ///  Phase sequence slide panel constructor
    /// </summary>
    public CCGPhaseSequenceSlidePanel()
    {
        // The list is created before InitializeComponent, so a Refresh reached during
        // initialization still has a list to walk.
        currentPhaseDisplays = [];
        InitializeComponent();
    }
    #endregion

    #region Auxiliary methods
    /// <summary>
    /// This handler, OnIsEditingChanged and OnSelected all end in Refresh, which does nothing until
    /// the panel is selected.
    /// </summary>
    public override void OnCCGChanged(DependencyPropertyChangedEventArgs e)
    {
        base.OnCCGChanged(e);
        Refresh();
    }

    protected override void OnIsEditingChanged(DependencyPropertyChangedEventArgs e)
    {
        Refresh();
    }

    protected override void OnSelected(RoutedEventArgs e)
    {
        base.OnSelected(e);
        Refresh();
    }
    #endregion

    #region Dependency properties accession methods

    // Movement class shown in the phase displays
    public Movement_class MovementClass
    {
        get => (Movement_class)GetValue(MovementClassProperty);
        set => SetValue(MovementClassProperty, value);
    }
    #endregion

    #region Dependency properties change event handlers
    /// <summary>
    /// Refresh the displays when the movement class changes.
    /// </summary>
    /// <param name="e"></param>
    private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
    {
        Refresh();
    }
    #endregion

    #region Refresh method
    /// <summary>
    /// Update the sketch.
    /// </summary>
    public override void Refresh()
    {
        // Converter used to show or hide reference and variable in patterns
        BooleanToVisibilityConverter converter;

        // Sequence whose phases are displayed
        Sequence currentSequence;

        // Exit if the panel is not selected
        if (!IsSelected) return;

        // Clear contents
        foreach (FrameworkElement element in currentPhaseDisplays)
        {
            // Each old display is still bound to its network site. Clearing its bindings detaches
            // it before it is dropped, so it no longer follows site changes.
            System.Windows.Data.BindingOperations.ClearAllBindings(element);
        }
        currentPhaseDisplays.Clear();
        phasesContainer.Children.Clear();
        converter = new BooleanToVisibilityConverter();
        currentSequence = null;

        // Exit if no CCG or no sequence selected for editing
        if (CCG is null) return;
        // Only the sequence chosen for editing is drawn; its Position is used below to find each
        // site's matching sequence.
        currentSequence = CCG.SelectedSequenceForEditing;
        if (currentSequence is null) return;

        // Make sure every network site has movement control data
        foreach (NetworkSite networkSite in CCG.SortedNetworkSites)
        {
            // Sites that already have movement control data keep it; only sites without it are
            // reset, so every display below has data to show.
            if (networkSite.Site.IsMovControlDataInitiated)
                continue;

            // Site must have MC data
            networkSite.Site.ResetMovControlData();
        }

        // Draw one panel per phase of the current sequence, with the sites laid out in rows and columns.
        for (var phaseIndex = 0; phaseIndex < currentSequence.SortedPhases.Count(); phaseIndex++)
        {
            var phaseDisplaysForPhaseByRow = new Dictionary<int, List<FrameworkElement>>();
            var phaseDisplaysForPhase = new Dictionary<int, List<FrameworkElement>>();

            // Outer grid for one phase: row 0 holds the phase name and VAR/REF markers, and row r
            // + 1 holds site row r.
            var columns = new Grid
            {
                Margin = new Thickness(5)
            };
            columns.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var maxColumns = 0;
            var rowMax = 0;
            var row = 0;

            var wp = new WrapPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(5),
            };

            // Iterate the clustered sites into rows and columns
            foreach (var column in ClusterSitesHorizontally(CCG.SortedNetworkSites, 3))
            {
                // Column counter
                var columnIndex = 0;

                phaseDisplaysForPhaseByRow.Add(row, []);

                // One outer row is added per site row, matching the Grid.SetRow(columnGrid, row +
                // 1) below.
                columns.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                // Inner grid for one site row; it gets one auto-width column per site that is
                // actually shown.
                var columnGrid = new Grid();
                columnGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1.0d, GridUnitType.Star) });

                columnGrid.Margin = new Thickness(0);
                
                foreach (var networkSite in column)
                {
                    // Skip network sites without a matching sequence in this CCG.
                    if (!networkSite.Site.Sequences.Any(s => s.Position == currentSequence.Position && s.NetworkCCG == CCG))
                        continue;

                    columnGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                    // The Any check above means FirstOrDefault finds a sequence here. ElementAt
                    // requires that sequence to have at least phaseIndex + 1 phases; otherwise it
                    // throws.
                    var phase = networkSite.Site.Sequences.FirstOrDefault(s => s.Position == currentSequence.Position && s.NetworkCCG == CCG).SortedPhases.ElementAt(phaseIndex);

                    FrameworkElement phaseDisplay;

                    // In editing mode a PhaseEditor with the All movement class is created.
                    // Otherwise a read-only PhaseDisplay uses this panel's MovementClass. Both
                    // bind Site to the network site.
                    if (IsEditing)
                    {
                        phaseDisplay = new PhaseEditor
                        {
                            Site = networkSite.Site,
                            CurrentPhase = phase,
                            MCClass = Movement_class.All.MC_class
                        };
                        phaseDisplay.SetBinding(
                            PhaseEditor.SiteProperty,
                            new Binding("Site")
                            {
                                Source = networkSite
                            });
                    }
                    else
                    {
                        phaseDisplay = new PhaseDisplay
                        {
                            Phase = phase,
                            MovementClass = MovementClass
                        };
                        phaseDisplay.SetBinding(
                            PhaseDisplay.SiteProperty,
                            new Binding("Site")
                            {
                                Source = networkSite
                            });
                    }

                    phaseDisplaysForPhaseByRow[row].Add(phaseDisplay);

                    if (!phaseDisplaysForPhase.ContainsKey(columnIndex))
                    {
                        phaseDisplaysForPhase.Add(columnIndex, new List<FrameworkElement>());
                    }

                    phaseDisplaysForPhase[columnIndex].Add(phaseDisplay);
                    // Kept so the next Refresh can clear this display's bindings.
                    currentPhaseDisplays.Add(phaseDisplay);

                    var phaseNameTextBlock = new TextBlock
                    {
                        FontFamily = new FontFamily("Arial"),
                        FontSize = 12.0d,
                        Height = 12.0d,
                        Foreground = Brushes.Black,
                        FontWeight = FontWeights.Bold
                    };

                    // FindResource throws if the format resource key cannot be found in scope.
                    phaseNameTextBlock.SetBinding(
                        TextBlock.TextProperty,
                        new Binding("Name")
                        {
                            Source = phase,
                            StringFormat = (string)FindResource("reportPhaseNameForSequenceDisplayStringFormat")
                        });

                    var phaseVariableTextBlock = new TextBlock
                    {
                        Text = "VAR",
                        FontFamily = new FontFamily("Arial"),
                        FontSize = 12.0d,
                        Height = 12.0d,
                        Foreground = Brushes.Black,
                        FontWeight = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(0, 0, 10, 0)
                    };
                    // BooleanToVisibilityConverter maps true to Visible and false to Collapsed, so
                    // VAR and REF appear only when the phase flags are set.
                    phaseVariableTextBlock.SetBinding(
                        VisibilityProperty,
                        new Binding("Is_variable")
                        {
                            Source = phase,
                            Converter = converter
                        });

                    var phaseReferenceTextBlock = new TextBlock
                    {
                        Text = "REF",
                        FontFamily = new FontFamily("Arial"),
                        FontSize = 12.0d,
                        Height = 12.0d,
                        Foreground = Brushes.Black,
                        FontWeight = FontWeights.Bold,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Margin = new Thickness(0, 0, 10, 0)
                    };
                    phaseReferenceTextBlock.SetBinding(
                        VisibilityProperty,
                        new Binding("IsReferencePhase")
                        {
                            Source = phase,
                            Converter = converter
                        });

                    // Only the first site of the panel shows the phase name and markers
                    if (row > 0 || columnIndex > 0)
                    {
                        // Every site adds its own header blocks to outer row 0, all in the same
                        // cell. Only the site at row 0, column 0 leaves them visible. Hidden keeps
                        // the layout space, unlike Collapsed.
                        phaseNameTextBlock.Visibility = Visibility.Hidden;
                        phaseVariableTextBlock.Visibility = Visibility.Hidden;
                        phaseReferenceTextBlock.Visibility = Visibility.Hidden;
                    }

                    // The Viewbox scales the display to fit within 200 by 200, inside a 221 by 221
                    // cell. The 221 matches the panel size computed below.
                    var scaledPhaseDisplay = new Viewbox()
                    {
                        MaxHeight = 200,
                        MaxWidth = 200,
                        Child = phaseDisplay
                    };

                    var inner = new Border
                    {
                        BorderThickness = new Thickness(0),
                        BorderBrush = Brushes.DimGray,
                        Child = scaledPhaseDisplay,
                        Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
                        Width = 221,
                        Height = 221,
                    };

                    Grid.SetRow(phaseNameTextBlock, 0);
                    Grid.SetRow(phaseVariableTextBlock, 0);
                    Grid.SetRow(phaseReferenceTextBlock, 0);

                    // The span uses the full row size, counting sites skipped for having no
                    // matching sequence.
                    Grid.SetColumnSpan(phaseNameTextBlock, column.Count());
                    Grid.SetColumnSpan(phaseVariableTextBlock, column.Count());
                    Grid.SetColumnSpan(phaseReferenceTextBlock, column.Count());

                    Grid.SetRow(inner, row);
                    Grid.SetColumn(inner, columnIndex);

                    columnGrid.Children.Add(inner);
                    columns.Children.Add(phaseNameTextBlock);
                    columns.Children.Add(phaseVariableTextBlock);
                    columns.Children.Add(phaseReferenceTextBlock);

                    columnIndex++;
                    // Only rows with at least one shown site update maxColumns, and then with the
                    // row's full site count.
                    maxColumns = Math.Max(maxColumns, column.Count());
                }

                // Offset by one because outer row 0 is the header.
                Grid.SetRow(columnGrid, row + 1);
                columns.Children.Add(columnGrid);

                row++;
                // After the loop rowMax equals the number of site rows.
                rowMax = Math.Max(rowMax, row);
            }

            // Size follows the 221-pixel cells plus 40 for the header. For example, two rows with
            // at most three sites give a width of 663 and a height of 482.
            var border = new Border
            {
                BorderThickness = new Thickness(0.5),
                BorderBrush = Brushes.DimGray,
                Child = columns,
                Background = new SolidColorBrush(Color.FromRgb(245, 246, 251)),
                Width = 221 * maxColumns,
                Height = 40 + 221 * rowMax,
            };

            wp.Children.Add(border);

            // Each phase gets its own WrapPanel holding one border, stacked in phasesContainer in
            // phase order.
            phasesContainer.Children.Add(wp);
        }
    }
    #endregion

    /// <summary>
    /// Separate a network's sites into rows based on the gaps between their y-axis positions, then order the
    /// sites of each row by their x-axis positions.
    /// </summary>
    /// <param name="networkSites">A sequence of NetworkSites</param>
    /// <param name="maxClusters">The maximum amount of clusters permitted</param>
    /// <returns></returns>
    private IEnumerable<IEnumerable<NetworkSite>> ClusterSitesHorizontally(IEnumerable<NetworkSite> networkSites, int maxClusters)
    {
        // edge-case - if there's less than two sites, there are no clusters to return
        if (networkSites.Count() < 2)
        {
            // With zero or one site nothing is yielded, so Refresh builds no site rows.
            yield break;
        }

        // order the sites by their y-axis layout
        var orderedSites = networkSites.OrderBy(ns => ns.LayoutY).ToArray();
        // For n sites sorted by LayoutY there are n - 1 gaps between neighbours.
        var layoutInterval = new double[orderedSites.Length - 1];

        for (var i = 0; i < orderedSites.Length - 1; i++)
        {
            layoutInterval[i] = orderedSites[i + 1].LayoutY - orderedSites[i].LayoutY;
        }

        // Keeps at most maxClusters - 1 gaps of 220 or more, largest first. For example, Y values
        // 0, 50, 400, 450, 900 give gaps 50, 350, 50, 450, and with maxClusters 3 this keeps 450
        // and 350.
        var largestGaps = layoutInterval
            .Where(g => g >= 220) // the sites need to be at least 220 pixels apart for horizontal separation.
            .OrderByDescending(g => g)
            .Take(maxClusters - 1)
            .ToArray();

        // Matches gaps by value, so every gap equal to a kept value becomes a split; tied gaps can
        // give more rows than maxClusters. In the example, indices 1 and 3 are selected.
        var layoutIntervalClusterSplits = layoutInterval
            .Select((g, i) => new { g, i })
            .Where(gi => largestGaps.Contains(gi.g))
            .Select(gi => gi.i)
            .ToArray();

        var offset = 0;
        var cn = 0;

        // Each split index i ends a row at site i. In the example, the first pass takes 1 - 0 + 1
        // = 2 sites (Y 0 and 50), and offset becomes 2. The second pass takes 2 sites (Y 400 and
        // 450), and offset becomes 4.
        while (cn < layoutIntervalClusterSplits.Length)
        {
            yield return orderedSites.Skip(offset).Take(layoutIntervalClusterSplits[cn] - offset + 1).OrderBy(c => c.LayoutX);
            offset = layoutIntervalClusterSplits[cn] + 1;
            cn++;
        }

        // The remaining sites form the last row, here the site at Y 900. With no qualifying gaps,
        // all sites form a single row, each row sorted by LayoutX.
        yield return orderedSites.Skip(offset).OrderBy(c => c.LayoutX);
    }
}
