/*
 * Builds a table of one leg's movement data: one column per origin-destination movement (OD), a
 * totals row, and one row per movement class, with a cell for each class and OD pair. Changes to
 * the dependency properties go to handlers that clear and rebuild the whole grid.
 * RefreshVolumeBinDisplay is used when a SiteVolumeBin is set, and Refresh is used otherwise. Each
 * cell's object comes from the GetDataSource lookups over input records, outputset records or
 * volume-bin records. That object is shown through a DataTemplate, or as text read by reflection
 * from the property named by DataPath or TotalsDataPath and then formatted. A user option can
 * rotate the table for East and West legs, counter-rotating each child, and can reverse the
 * columns for southern legs. Up and Down keys move focus between template cells, wrapping across
 * columns.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Each refresh clears Children, RowDefinitions and ColumnDefinitions before rebuilding, so
    /// children added from outside do not survive a property change. In the layouts built here, row
    /// 0 holds the OD column headings, row 1 the totals and the rows from 2 one movement class
    /// each. Column 0 holds the row headings, unless the East rotation moves them to the last
    /// column.
    /// </summary>
    public class MovementDisplayGrid : Grid
    {
        /// <summary>
        /// Centres the grid in both directions within the space its parent gives it.
        /// </summary>
        public MovementDisplayGrid ()
        {
            VerticalAlignment = VerticalAlignment.Center;
            HorizontalAlignment = HorizontalAlignment.Center;
        }

        /// <summary>
        /// Moves keyboard focus with Up and Down between cells that hold a ContentPresenter,
        /// walking the current column row by row and wrapping to neighbouring columns. Other keys,
        /// sources that are not such a presenter, and searches that find no focusable cell fall
        /// through to the base handler. A successful move marks the event handled, so the arrow key
        /// is not processed again further along.
        /// </summary>
        protected override void OnPreviewKeyDown (KeyEventArgs e)
        {
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                // get source of key event
                //
                if (e.Source is ContentPresenter content)
                {
                    // A template cell is a Border wrapping the ContentPresenter, so the
                    // presenter's Parent is the grid child whose attached row and column give the
                    // starting position.
                    var element = (UIElement)content.Parent;
                    // Presenters whose parent is not a direct child of this grid are ignored, and
                    // the key goes on to the base handler.
                    if (Children.Contains(element))
                    {
                        // get row and column indexes
                        //
                        var row = Grid.GetRow(element);
                        var column = Grid.GetColumn(element);

                        if (e.Key == Key.Up)
                        {
                            // move up, wrapping to the bottom of the previous column
                            //
                            var newRow = row - 1;
                            // Example: from row 3 of column 2 the search tries rows 2, 1 and 0 of
                            // column 2, then jumps to the last row of column 1 and keeps going
                            // upward. At row 0 of column 0 the row becomes -1 and the loop ends
                            // without moving focus.
                            while (newRow >= 0)
                            {
                                var cell = GetFocusableElement(newRow, column);
                                if (cell != null)
                                {
                                    cell.Focus();
                                    e.Handled = true;
                                    return;
                                }

                                // Setting the row to Count and then decrementing below lands on
                                // Count - 1, the last row of the previous column.
                                if (newRow == 0 && column > 0)
                                {
                                    column--;
                                    newRow = RowDefinitions.Count;
                                }
                                newRow--;
                            }
                        }
                        else
                        {
                            // move down, wrapping to the top of the next column
                            //
                            var newRow = row + 1;
                            // Example: with 5 row definitions, from row 3 of column 1 the search
                            // tries row 4, then moves to column 2 and resumes at row 1, because
                            // the row is set to 0 and then incremented. After a wrap, row 0, which
                            // holds the column headings, is therefore skipped. Past the last row
                            // of the last column the loop ends.
                            while (newRow < RowDefinitions.Count)
                            {
                                var cell = GetFocusableElement(newRow, column);
                                if (cell != null)
                                {
                                    cell.Focus();
                                    e.Handled = true;
                                    return;
                                }

                                if (newRow == RowDefinitions.Count - 1 && column < ColumnDefinitions.Count - 1)
                                {
                                    column++;
                                    newRow = 0;
                                }
                                newRow++;
                            }
                        }
                    }
                }
            }
            // Reached only when no cell took focus, which leaves the key to the normal Grid
            // handling.
            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Finds the first focusable and enabled element of the cell at the given row and column.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <returns></returns>
        private UIElement GetFocusableElement (int row, int column)
        {
            // Takes the first child placed at that row and column. The layouts built below put at
            // most one child in each cell: the Border around a heading or a data cell.
            var cell = Children.OfType<UIElement>().FirstOrDefault(delegate (UIElement element)
            {
                if (Grid.GetRow(element) == row && Grid.GetColumn(element) == column)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            });

            if (cell != null)
            {
                // Searches the cell's descendants through the FindChildren extension for an
                // element that is both focusable and enabled, and returns the first one found or
                // null. Cells disabled for lack of data set IsEnabled false on their Border, which
                // WPF carries down to the descendants, so navigation passes over them.
                return cell.FindChildren<UIElement>(delegate (UIElement e)
                {
                    if (e.Focusable && e.IsEnabled)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }, 3, 0).FirstOrDefault();
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Property for getting and setting the SiteVolumeBin for this panel for display.
        /// </summary>
        public SiteVolumeBin SiteVolumeBin
        {
            get
            {
                return (SiteVolumeBin)GetValue(SiteVolumeBinProperty);
            }
            set
            {
                SetValue(SiteVolumeBinProperty, value);
            }
        }

        /// <summary>
        /// Property for getting and setting the leg for this panel for display.
        /// </summary>
        public Leg Leg
        {
            get
            {
                return (Leg)GetValue(LegProperty);
            }
            set
            {
                SetValue(LegProperty, value);
            }
        }

        /// <summary>
        /// Property to get/set network site 
        /// </summary>
        public NetworkSite NetworkSite
        {
            get
            {
                return (NetworkSite)GetValue(NetworkSiteProperty);
            }
            set
            {
                SetValue(NetworkSiteProperty, value);
            }
        }

        /// <summary>
        /// Property for getting and setting the assignment scheme.
        /// </summary>
        public AssignScheme AssignScheme
        {
            get
            {
                return (AssignScheme)GetValue(AssignSchemeProperty);
            }
            set
            {
                SetValue(AssignSchemeProperty, value);
            }
        }

        /// <summary>
        /// Property for setting the DataSourceType to show
        /// </summary>
        public enumSIMovementDisplayDataSource DataSourceType
        {
            get
            {
                return (enumSIMovementDisplayDataSource)GetValue(DataSourceTypeProperty);
            }
            set
            {
                SetValue(DataSourceTypeProperty, value);
            }
        }

        /// <summary>
        /// Name of a single public property read by reflection from each class cell's data object.
        /// It is passed to Type.GetProperty, so a dotted path does not resolve and the cell gets no
        /// value. When ItemTemplate is set, it takes precedence and DataPath is not used for class
        /// cells.
        /// </summary>
        public string DataPath
        {
            get
            {
                return (string)GetValue(DataPathProperty);
            }
            set
            {
                SetValue(DataPathProperty, value);
            }
        }

        /// <summary>
        /// Property name read from the OD-level object for the totals row. A text totals row is
        /// built only when this is set; the totals getters fall back to DataPath when it is null.
        /// </summary>
        public string TotalsDataPath
        {
            get
            {
                return (string)GetValue(TotalsDataPathProperty);
            }
            set
            {
                SetValue(TotalsDataPathProperty, value);
            }
        }

        /// <summary>
        /// Template for the movement-class cells. Its content is the class-level record from the
        /// data source lookup, or null when there is none, in which case the cell is disabled and
        /// shaded. It takes precedence over DataPath.
        /// </summary>
        public DataTemplate ItemTemplate
        {
            get
            {
                return (DataTemplate)GetValue(ItemTemplateProperty);
            }
            set
            {
                SetValue(ItemTemplateProperty, value);
            }
        }

        /// <summary>
        /// Template for the totals row, whose content is the OD-level record. It takes precedence
        /// over TotalsDataPath; with neither set, the totals row gets no cells.
        /// </summary>
        public DataTemplate TotalTemplate
        {
            get
            {
                return (DataTemplate)GetValue(TotalTemplateProperty);
            }
            set
            {
                SetValue(TotalTemplateProperty, value);
            }
        }

        /// <summary>
        /// Text of the totals row heading, which is shown through a binding, so changing it updates
        /// the heading without a rebuild. The registration gives it a default value.
        /// </summary>
        public string TotalsLabel
        {
            get
            {
                return (string)GetValue(TotalsLabelProperty);
            }
            set
            {
                SetValue(TotalsLabelProperty, value);
            }
        }

        /// <summary>
        /// Composite format passed to string.Format with the cell value as argument 0. For example,
        /// "{0:N1}" turns 12.345 into "12.3" in an English culture. Null or empty shows the value's
        /// ToString().
        /// </summary>
        public string FormatString
        {
            get
            {
                return (string)GetValue(FormatStringProperty);
            }
            set
            {
                SetValue(FormatStringProperty, value);
            }
        }

        /// <summary>
        /// Format for totals cells, tried before FormatString; if both are empty, the value's
        /// ToString() is used.
        /// </summary>
        public string TotalsFormatString
        {
            get
            {
                return (string)GetValue(TotalsFormatStringProperty);
            }
            set
            {
                SetValue(TotalsFormatStringProperty, value);
            }
        }

        /// <summary>
        /// Changes go to SiteVolumeBinChanged, which switches the grid to the volume-bin layout and
        /// its data sources.
        /// </summary>
        public static DependencyProperty SiteVolumeBinProperty =
            DependencyProperty.Register("SiteVolumeBin",
                typeof(SiteVolumeBin),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).SiteVolumeBinChanged(e);
                    }
                )
            );

        /// <summary>
        /// Leg supplies the site, the movement classes and the OD list for both layouts, so every
        /// handler requires it before rebuilding; a change runs DataChanged.
        /// </summary>
        public static DependencyProperty LegProperty =
        DependencyProperty.Register("Leg",
            typeof(Leg),
            typeof(MovementDisplayGrid),
            new PropertyMetadata
            (
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((MovementDisplayGrid)s).DataChanged(e);
                }
            )
        );

        /// <summary>
        /// Changes rebuild through NetworkSiteChanged with Refresh, whatever SiteVolumeBin holds.
        /// In Output mode the network site also decides which outputset feeds the cells.
        /// </summary>
        public static DependencyProperty NetworkSiteProperty =
            DependencyProperty.Register("NetworkSite",
            typeof(NetworkSite),
            typeof(MovementDisplayGrid),
            new PropertyMetadata
            (
                delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                {
                    ((MovementDisplayGrid)s).NetworkSiteChanged(e);
                }
            )
        );

        /// <summary>
        /// Changes rebuild through OnAssignSchemeChanged with Refresh. Together with NetworkSite,
        /// the scheme gives the outputset that takes first choice in Output mode.
        /// </summary>
        public static DependencyProperty AssignSchemeProperty =
            DependencyProperty.Register("AssignScheme",
                typeof(AssignScheme),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).OnAssignSchemeChanged(e);
                    }
                )
            );

        /// <summary>
        /// Selects input records or output records. In the volume-bin layout only Input yields
        /// data, and any value other than Input or Output gives null sources in both layouts.
        /// </summary>
        public static DependencyProperty DataSourceTypeProperty =
            DependencyProperty.Register("DataSourceType",
                typeof(enumSIMovementDisplayDataSource),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        /// <summary>
        /// As with the other display settings below, a change runs DataChanged, which rebuilds the
        /// grid once the required inputs are present.
        /// </summary>
        public static DependencyProperty DataPathProperty =
            DependencyProperty.Register("DataPath",
                typeof(string),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        public static DependencyProperty TotalsDataPathProperty =
            DependencyProperty.Register("TotalsDataPath",
                typeof(string),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        public static DependencyProperty ItemTemplateProperty =
            DependencyProperty.Register("ItemTemplate",
                typeof(DataTemplate),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        public static DependencyProperty TotalTemplateProperty =
            DependencyProperty.Register("TotalTemplate",
                typeof(DataTemplate),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        /// <summary>
        /// No change callback is registered, because the totals heading binds to this property
        /// directly and follows it without a rebuild.
        /// </summary>
        public static DependencyProperty TotalsLabelProperty =
            DependencyProperty.Register("TotalsLabel",
                typeof(string),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    "Tot"
                )
            );

        public static DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString",
                typeof(string),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        public static DependencyProperty TotalsFormatStringProperty =
            DependencyProperty.Register("TotalsFormatString",
                typeof(string),
                typeof(MovementDisplayGrid),
                new PropertyMetadata
                (
                    delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                    {
                        ((MovementDisplayGrid)s).DataChanged(e);
                    }
                )
            );

        /// <summary>
        /// Rebuilds with Refresh only once the scheme, the network site, the leg and a way to show
        /// cells (DataPath or ItemTemplate) are all present; until then the grid keeps its previous
        /// content. SiteVolumeBin is not consulted on this path.
        /// </summary>
        private void OnAssignSchemeChanged (DependencyPropertyChangedEventArgs e)
        {
            if (AssignScheme != null && NetworkSite != null && Leg != null &&
                (DataPath != null || ItemTemplate != null))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Uses the same gating as OnAssignSchemeChanged without the scheme, which only refines the
        /// outputset choice. It always rebuilds with Refresh, never with the volume-bin layout.
        /// </summary>
        private void NetworkSiteChanged (DependencyPropertyChangedEventArgs e)
        {
            if (NetworkSite != null && Leg != null &&
                (DataPath != null || ItemTemplate != null))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Setting a bin while the leg and a cell display are present rebuilds in the volume-bin
        /// layout. Setting it to null leaves the current grid in place until a later change
        /// triggers a refresh, and DataChanged then picks Refresh.
        /// </summary>
        private void SiteVolumeBinChanged (DependencyPropertyChangedEventArgs e)
        {
            if (SiteVolumeBin != null && Leg != null &&
                (DataPath != null || ItemTemplate != null))
            {
                RefreshVolumeBinDisplay();
            }
        }

        /// <summary>
        /// Common handler for most display properties: a non-null SiteVolumeBin selects the
        /// volume-bin layout, otherwise the plain one. Either way nothing happens until Leg and one
        /// of DataPath or ItemTemplate are set, so a grid given only totals settings stays empty.
        /// </summary>
        private void DataChanged (DependencyPropertyChangedEventArgs e)
        {
            if (SiteVolumeBin != null)
            {
                if (Leg != null && (DataPath != null || ItemTemplate != null))
                {
                    RefreshVolumeBinDisplay();
                }
            }
            else if (Leg != null && (DataPath != null || ItemTemplate != null))
            {
                Refresh();
            }
        }

        /// <summary>
        /// Get ODMC for display.
        /// </summary>
        internal object GetDataSourceSiteVolumeLeg_ODMC (int mc, enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Resolves the volume record in four steps. First it finds the leg's existing OD. Next
            // it finds the volume bin's leg whose orientation equals the origin, and that leg's
            // matching visible OD. Then it finds the leg OD's record for the class, and finally
            // the volume OD's current-version record for the same class. Any step that finds
            // nothing gives null, and a template cell then becomes disabled. SingleOrDefault
            // throws if the leg has two ODs with the same origin and destination.
            var movementVehicleOD = Leg.SortedExistingMovVehODs.SingleOrDefault(od => od.Origin == origin && od.Destination == destination);
            if (movementVehicleOD == null)
            {
                return null;
            }

            var volumeOD = SiteVolumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == origin).SortedVisibleVolVehODs.FirstOrDefault(m => m.Origin == movementVehicleOD.Origin && m.Destination == movementVehicleOD.Destination);
            if (volumeOD == null)
            {
                return null;
            }

            // The class must exist on the leg's OD as well as in the volume data; a volume record
            // for a class the leg does not carry is not shown.
            var movementVehicleODMC = movementVehicleOD.ExistingMovVehODMCs.SingleOrDefault(odmc => odmc.MC_class == mc);
            if (movementVehicleODMC == null)
            {
                return null;
            }

            var volumeODMC = volumeOD.CurrentVersionVolumeMovVehODMCs.FirstOrDefault(m => m.MCClass == movementVehicleODMC.MC_class);

            // Only Input mode displays volume data. Output and any other value return null, so in
            // the volume-bin layout those modes leave every template cell disabled.
            if (DataSourceType == enumSIMovementDisplayDataSource.Input)
            {
                return volumeODMC;
            }

            return null;
        }

        /// <summary>
        /// Get ODMC for display.
        /// </summary>
        internal object GetDataSource_ODMC (int mc, enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Finds the leg's existing OD for the origin and destination. If there is no OD, or no
            // record for the class, the method returns null before looking at the mode.
            var movementVehicleOD = Leg.SortedExistingMovVehODs.SingleOrDefault(od => od.Origin == origin && od.Destination == destination);

            if (movementVehicleOD == null)
            {
                return null;
            }

            var movementVehicleODMC = movementVehicleOD.ExistingMovVehODMCs.SingleOrDefault(odmc => odmc.MC_class == mc);

            if (movementVehicleODMC == null) { return null; }
            // Input shows the leg's own class record, and Output looks up the matching record in
            // the selected outputset. Any other mode falls through to the null at the end.
            switch (DataSourceType)
            {
                // Input
                //
                case enumSIMovementDisplayDataSource.Input:
                    return movementVehicleODMC;

                // Output
                //
                case enumSIMovementDisplayDataSource.Output:
                    // get outputset
                    //
                    Outputset outputset;
                    // The outputset is the scheme's set for the network site, then the network
                    // site's own set, then the site's most recent set. A missing outputset leaves
                    // the cell empty.
                    if (AssignScheme != null && NetworkSite != null)
                    {
                        outputset = AssignScheme.GetNetworkSiteOutputset(NetworkSite);
                    }
                    else if (NetworkSite != null)
                    {
                        outputset = NetworkSite.SiteOutputset;
                    }
                    else
                    {
                        outputset = Leg.Site.Outputset_Mostrecent;
                    }
                    if (outputset == null) { return null; }

                    // Output records are matched first on origin and destination, then on class
                    // among the current-version records. SingleOrDefault throws if either match is
                    // not unique.
                    var outputOD = outputset.Output_movement_vehicle_ods.SingleOrDefault(od => od.Origin == origin && od.Destination == destination);
                    if (outputOD == null) { return null; }
                    return outputOD.CurrentVersionOutputMovementVehicleODMCs.SingleOrDefault(odmc => odmc.MC_class == mc);
            }

            return null;
        }

        /// <summary>
        /// Gets data source 
        /// </summary>
        internal object GetDataSourceSiteVolumeLeg_OD (enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Volume totals exist only for input. Other modes give null, which disables the
            // totals cells.
            if (DataSourceType != enumSIMovementDisplayDataSource.Input)
            {
                return null;
            }
            // The volume OD is taken from the bin's leg whose orientation equals the origin, and
            // matched on the leg OD's origin and destination.
            var movementVehicleOD = Leg.SortedExistingMovVehODs.SingleOrDefault(m => m.Origin == origin && m.Destination == destination);
            return SiteVolumeBin.VolumeLegs.FirstOrDefault(l => l.Orientation == origin).SortedVisibleVolVehODs.FirstOrDefault(m => m.Origin == movementVehicleOD.Origin && m.Destination == movementVehicleOD.Destination);
        }

        /// <summary>
        /// Gets data source 
        /// </summary>
        internal object GetDataSource_OD (enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Get outputset.
            //
            Outputset outputset = null;
            // Input returns the leg's existing OD. Output picks the outputset with the same
            // precedence as GetDataSource_ODMC: the scheme's set for the network site, then the
            // network site's own set, then the site's most recent set. Other modes give null.
            switch (DataSourceType)
            {
                case enumSIMovementDisplayDataSource.Input:
                    return Leg.SortedExistingMovVehODs.SingleOrDefault(od => od.Origin == origin && od.Destination == destination);

                case enumSIMovementDisplayDataSource.Output:
                    if (AssignScheme != null && NetworkSite != null)
                    {
                        outputset = AssignScheme.GetNetworkSiteOutputset(NetworkSite);
                    }
                    else if (NetworkSite != null)
                    {
                        outputset = NetworkSite.SiteOutputset;
                    }
                    else
                    {
                        outputset = Leg.Site.Outputset_Mostrecent;
                    }
                    break;

                default:
                    return null;
            }

            // Output ODs are kept only when their underlying movement OD is possible and existing,
            // a filter the per-class lookup does not apply. A null outputset yields null through
            // the null-conditional operator.
            return outputset?.Output_movement_vehicle_ods.SingleOrDefault(od => od.MovVehOD.IsPossibleAndExisting && od.Origin == origin && od.Destination == destination);
        }

        /// <summary>
        /// Gets data in volume bin data sources but using leg too
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="origin"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        internal string GetDataSiteVolumeLeg (int mc, enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Get data from data source.
            //
            var data = GetDataSourceSiteVolumeLeg_ODMC(mc, origin, destination);
            // Any null along the way gives a null result: no source record, an unknown property
            // name or a null property value. RefreshVolumeBinDisplay shows that result as "0".
            if (data == null) { return null; }
            // The property is looked up on the runtime type of the data object, so input, output
            // and volume records can be shown with one name if each declares it.
            PropertyInfo propertyInfo = data.GetType().GetProperty(DataPath);
            object value;
            if (propertyInfo == null)
            {
                return null;
            }
            else
            {
                value = propertyInfo.GetValue(data, null);
                if (value == null) { return null; }
            }

            // Format data.
            //
            if (string.IsNullOrEmpty(FormatString)) { return value.ToString(); }
            // Example: a value of 42 with FormatString "{0} veh" gives "42 veh".
            return string.Format(FormatString, value);
        }

        /// <summary>
        /// Gets data 
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="origin"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        internal string GetData (int mc, enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Get data from data source.
            //
            var data = GetDataSource_ODMC(mc, origin, destination);
            // Uses the same reflection and formatting as GetDataSiteVolumeLeg, over the input or
            // output records. Here a null result reaches Refresh, which shows an empty cell rather
            // than "0".
            if (data == null)
            {
                return null;
            }
            PropertyInfo propertyInfo = data.GetType().GetProperty(DataPath);
            object value;
            if (propertyInfo == null)
            {
                return null;
            }
            else
            {
                value = propertyInfo.GetValue(data, null);
                if (value == null) { return null; }
            }

            // Format data.
            //
            if (string.IsNullOrEmpty(FormatString)) { return value.ToString(); }
            return string.Format(FormatString, value);
        }

        /// <summary>
        /// Gets data 
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        internal string GetDataTotalSiteVolumeLeg (enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Get data from data source.
            //
            var data = GetDataSourceSiteVolumeLeg_OD(origin, destination);
            if (data == null)
            {
                return null;
            }
            // Totals read TotalsDataPath from the OD-level object, or DataPath when TotalsDataPath
            // is null.
            PropertyInfo propertyInfo = data.GetType().GetProperty(TotalsDataPath ?? DataPath);
            object value;
            if (propertyInfo == null || (value = propertyInfo.GetValue(data, null)) == null)
            {
                return null;
            }

            // Format data.
            //
            if (!string.IsNullOrEmpty(TotalsFormatString)) { return string.Format(TotalsFormatString, value); }
            // Format precedence is TotalsFormatString, then FormatString, then ToString(). For
            // example, with TotalsFormatString empty and FormatString "{0:N0}", a total of 1234.6
            // prints "1,235" in an English culture.
            if (!string.IsNullOrEmpty(FormatString)) { return string.Format(FormatString, value); }
            return value.ToString();
        }

        /// <summary>
        /// Gets data 
        /// </summary>
        /// <param name="origin"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        internal string GetDataTotal (enumSILegOrientations origin, enumSILegOrientations destination)
        {
            // Get data from data source.
            //
            var data = GetDataSource_OD(origin, destination);
            if (data == null)
            {
                return null;
            }
            // Works the same way as GetDataTotalSiteVolumeLeg, but over GetDataSource_OD, so
            // Output totals come from the selected outputset.
            PropertyInfo propertyInfo = data.GetType().GetProperty(TotalsDataPath ?? DataPath);
            object value;
            if (propertyInfo == null || (value = propertyInfo.GetValue(data, null)) == null)
            {
                return null;
            }

            // Format data.
            //
            if (!string.IsNullOrEmpty(TotalsFormatString)) { return string.Format(TotalsFormatString, value); }
            if (!string.IsNullOrEmpty(FormatString)) { return string.Format(FormatString, value); }
            return value.ToString();
        }

        /// <summary>
        /// Refresh the display using volume bins
        /// </summary>
        private void RefreshVolumeBinDisplay ()
        {
            // clear grid
            //
            Children.Clear();
            // Rebuilds the whole table from Leg and SiteVolumeBin, taking cell content from the
            // volume-bin lookups. It differs from Refresh only in those lookups and in showing "0"
            // where a text cell has no value. Leg and its Site must be set; every handler checks
            // Leg before calling.
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            // get mc's and od's
            //
            IEnumerable<Movement_class> movementClasses = Leg.Site.IncludedMovementClasses;
            // Column order follows the leg's sorted OD list unless it is reversed below.
            IEnumerable<Movement_vehicle_od> movementVehicleODs = Leg.SortedExistingMovVehODs;

            // reverse od order for southern legs
            //
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 &&
                Leg.Orientation <= enumSILegOrientations.SouthWest && Leg.Orientation >= enumSILegOrientations.SouthEast)
            {
                // With the column-order option set to 1, legs whose orientation lies from
                // SouthEast to SouthWest in enum order get their OD columns in reverse order.
                movementVehicleODs = movementVehicleODs.Reverse();
            }

            // get rotation angle
            //
            var angle = 0d;
            // With the option set to 1, West legs turn 90 degrees and East legs -90 degrees. Every
            // other case keeps an angle of 0, which means no rotation.
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1)
            {
                if (Leg.Orientation == enumSILegOrientations.West)
                {
                    angle = 90;
                }
                else if (Leg.Orientation == enumSILegOrientations.East)
                {
                    angle = -90;
                }
            }

            // set display orientation
            //
            LayoutTransform = new RotateTransform(angle);

            // The transform is set before this check, so even an empty table takes the leg's
            // rotation. With no ODs or no movement classes the grid is left cleared.
            if (!movementVehicleODs.Any() || !movementClasses.Any())
            {
                return;
            }

            // offsets of the data cells
            //
            var rowOffset = 2;
            // Data rows start at row 2, because row 0 holds the column headings and row 1 the
            // totals. Data columns start at 1, leaving column 0 for the row headings. In the
            // rotated East layout the headings move to the last column, so data starts at column
            // 0.
            var columnOffset = 1;
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 && Leg.Orientation == enumSILegOrientations.East)
            {
                columnOffset = 0;
            }

            // row headings
            //
            RowDefinitions.Add(new RowDefinition());
            // One row is added before the loop and one on each pass, giving the class count plus
            // three rows. With 4 classes that is 7 rows, 0 to 6. Row 0 gets no heading here, row 1
            // gets the totals label and rows 2 to 5 get the classes, so the class index is the row
            // minus 2.
            for (var row = 0; row < movementClasses.Count() + rowOffset; row++)
            {
                RowDefinitions.Add(new RowDefinition());
                if (row <= 0)
                {
                    continue;
                }

                var heading = new TextBlock
                {
                    FontSize = 24,
                    Foreground = Brushes.MediumBlue,
                    Padding = new Thickness(2),
                    LayoutTransform = new RotateTransform(-angle)
                };
                if (row == 1)
                {
                    // Bound to TotalsLabel with this grid as source, so the heading follows later
                    // changes to that property.
                    heading.SetBinding(TextBlock.TextProperty, new Binding("TotalsLabel") { Source = this });
                }
                else
                {
                    heading.Text = movementClasses.ElementAt(row - rowOffset).Display_id_ForDisplay;
                }

                // Heading borders draw left and top edges. Only the last class heading, at the
                // class count plus one, adds a bottom edge, so neighbouring borders do not double
                // up.
                var border = new Border
                {
                    Child = heading,
                    BorderThickness = new Thickness(2, 2, 0, row == movementClasses.Count() + (rowOffset - 1) ? 2 : 0),
                    BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                    Padding = new Thickness(3),
                    Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableRowHeaderBackgroundBrush")
                };
                Grid.SetRow(border, row);
                // For the East layout the left and right thicknesses are swapped, and the heading
                // goes in the column whose index equals the OD count, the last column.
                if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 && Leg.Orientation == enumSILegOrientations.East)
                {
                    border.BorderThickness = new Thickness(border.BorderThickness.Right, border.BorderThickness.Top, border.BorderThickness.Left, border.BorderThickness.Bottom);
                    Grid.SetColumn(border, movementVehicleODs.Count());
                }
                Children.Add(border);
            }

            // od column headings
            //
            for (var column = 0; column <= movementVehicleODs.Count(); column++)
            {
                // One auto-width column is added per OD plus one for the row headings, and pass 0
                // adds only that extra column. The heading for OD index column - 1 goes to grid
                // column column - (1 - columnOffset): the same column normally, one to the left
                // for East.
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                if (column <= 0)
                {
                    continue;
                }

                var text = new TextBlock
                {
                    FontSize = 24,
                    Foreground = Brushes.MediumBlue,
                    Padding = new Thickness(2),
                    Text = movementVehicleODs.ElementAt(column - 1).ODMovName,
                    LayoutTransform = new RotateTransform(-angle)
                };
                // Only the last OD heading adds a right edge, which closes the heading row.
                var border = new Border
                {
                    Child = text,
                    BorderThickness = new Thickness(2, 2, column == movementVehicleODs.Count() ? 2 : 0, 0),
                    BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                    Padding = new Thickness(3),
                    Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableRowHeaderBackgroundBrush")
                };
                Grid.SetColumn(border, column - (1 - columnOffset));
                Children.Add(border);
            }

            // cells, the first row holding the totals
            //
            for (var mcEnum = -1; mcEnum < movementClasses.Count(); mcEnum++)
            {
                // Index -1 is the totals row. ElementAtOrDefault returns null for it, so the class
                // is read only in the branches that require a class row.
                var mc = movementClasses.ElementAtOrDefault(mcEnum);
                for (var odCol = 0; odCol < movementVehicleODs.Count(); odCol++)
                {
                    var od = movementVehicleODs.ElementAt(odCol);
                    FrameworkElement cell = null;

                    // Cell kind per row: class rows prefer ItemTemplate over DataPath text, and
                    // the totals row prefers TotalTemplate over TotalsDataPath text. With neither
                    // option no cell is added at that position, so the cell stays blank.
                    if (mcEnum != -1 && ItemTemplate != null)
                    {
                        cell = new ContentPresenter
                        {
                            ContentTemplate = ItemTemplate,
                            Content = GetDataSourceSiteVolumeLeg_ODMC(mc.MC_class, od.Origin, od.Destination),
                            LayoutTransform = new RotateTransform(-angle)
                        };
                        // Tab order runs class by class, then by OD: for MC_class 2 and
                        // LocalDestinationForSorting 3 the index is (2 + 1) * 10 + 3 = 33. Totals
                        // cells use the sorting value alone, 3 here, so they come first. Classes
                        // keep separate tab ranges only while the sorting value stays below 10.
                        KeyboardNavigation.SetTabIndex(cell, ((mc.MC_class + 1) * 10) + od.LocalDestinationForSorting);
                    }
                    else if (mcEnum == -1 && TotalTemplate != null)
                    {
                        cell = new ContentPresenter
                        {
                            ContentTemplate = TotalTemplate ?? ItemTemplate,
                            Content = GetDataSourceSiteVolumeLeg_OD(od.Origin, od.Destination),
                            LayoutTransform = new RotateTransform(-angle)
                        };
                        KeyboardNavigation.SetTabIndex(cell, od.LocalDestinationForSorting);
                    }
                    else if ((mcEnum != -1 && DataPath != null) || (mcEnum == -1 && TotalsDataPath != null))
                    {
                        var text = mcEnum == -1
                            ? GetDataTotalSiteVolumeLeg(od.Origin, od.Destination)
                            : GetDataSiteVolumeLeg(mc.MC_class, od.Origin, od.Destination);
                        // In this layout, a text cell with no value found shows "0".
                        if (text == null)
                        {
                            text = "0";
                        }
                        cell = new TextBlock
                        {
                            FontSize = 24,
                            Padding = new Thickness(2),
                            Margin = new Thickness(2),
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Text = text,
                            LayoutTransform = new RotateTransform(-angle)
                        };
                    }

                    if (cell == null)
                    {
                        continue;
                    }

                    // The right edge is drawn only on the last OD column and the bottom edge only
                    // on the last class row, completing the table outline.
                    var border = new Border
                    {
                        Child = cell,
                        BorderThickness = new Thickness(2, 2, odCol == movementVehicleODs.Count() - 1 ? 2 : 0, mcEnum == movementClasses.Count() - 1 ? 2 : 0),
                        BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                        Padding = new Thickness(1)
                    };

                    // disable cells without data
                    //
                    var valuesAsContent = cell as ContentPresenter;
                    // Only template cells are disabled. Null content means the lookup found no
                    // record, so the border stops hit testing, its descendants become disabled and
                    // the cell is shaded. Text cells always stay enabled.
                    if (valuesAsContent != null && valuesAsContent.Content == null)
                    {
                        border.IsHitTestVisible = false;
                        border.IsEnabled = false;
                        border.Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogDataCellDisabledBackgroundColourBrush");
                    }

                    Grid.SetRow(border, mcEnum + rowOffset);
                    Grid.SetColumn(border, odCol + columnOffset);
                    // Measuring against 200 by 200 gives the border a DesiredSize. The row's
                    // MinHeight is then raised to the tallest cell seen so far in that row, so no
                    // row gets shorter than its content.
                    border.Measure(new Size(200, 200));
                    RowDefinitions[mcEnum + rowOffset].MinHeight = Math.Max(RowDefinitions[mcEnum + rowOffset].MinHeight, border.DesiredSize.Height);
                    Children.Add(border);
                }
            }
        }

        /// <summary>
        /// Refresh the display 
        /// </summary>
        private void Refresh ()
        {
            // clear grid
            //
            Children.Clear();
            // Rebuilds the whole table from Leg, taking cell content from the input or output
            // lookups that DataSourceType selects. Layout, rotation, headings and tab order match
            // RefreshVolumeBinDisplay step for step.
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();

            // get mc's and od's
            //
            IEnumerable<Movement_class> movementClasses = Leg.Site.IncludedMovementClasses;
            IEnumerable<Movement_vehicle_od> movementVehicleODs = Leg.SortedExistingMovVehODs;

            // reverse od order for southern legs
            //
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 &&
                Leg.Orientation <= enumSILegOrientations.SouthWest && Leg.Orientation >= enumSILegOrientations.SouthEast)
            {
                // As in the volume-bin layout, southern legs reverse their OD columns when the
                // column-order option is 1.
                movementVehicleODs = movementVehicleODs.Reverse();
            }

            // get rotation angle
            //
            var angle = 0d;
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1)
            {
                if (Leg.Orientation == enumSILegOrientations.West)
                {
                    angle = 90;
                }
                else if (Leg.Orientation == enumSILegOrientations.East)
                {
                    angle = -90;
                }
            }

            // set display orientation
            //
            LayoutTransform = new RotateTransform(angle);

            // With no ODs or classes the grid stays cleared, but it still carries the rotation set
            // above.
            if (!movementVehicleODs.Any() || !movementClasses.Any())
            {
                return;
            }

            // offsets of the data cells
            //
            var rowOffset = 2;
            var columnOffset = 1;
            // Uses the same offsets as the volume-bin layout: data from row 2 and from column 1,
            // or from column 0 for the rotated East leg.
            if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 && Leg.Orientation == enumSILegOrientations.East)
            {
                columnOffset = 0;
            }

            // row headings
            //
            RowDefinitions.Add(new RowDefinition());
            for (var row = 0; row < movementClasses.Count() + rowOffset; row++)
            {
                RowDefinitions.Add(new RowDefinition());
                if (row <= 0)
                {
                    continue;
                }

                var heading = new TextBlock
                {
                    FontSize = 24,
                    Foreground = Brushes.MediumBlue,
                    Padding = new Thickness(2),
                    LayoutTransform = new RotateTransform(-angle)
                };
                if (row == 1)
                {
                    heading.SetBinding(TextBlock.TextProperty, new Binding("TotalsLabel") { Source = this });
                }
                else
                {
                    heading.Text = movementClasses.ElementAt(row - rowOffset).Display_id_ForDisplay;
                }

                var border = new Border
                {
                    Child = heading,
                    BorderThickness = new Thickness(2, 2, 0, row == movementClasses.Count() + (rowOffset - 1) ? 2 : 0),
                    BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                    Padding = new Thickness(3),
                    Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableRowHeaderBackgroundBrush")
                };
                Grid.SetRow(border, row);
                if (UserSettingsManager.UserOptions.Movement_display_column_order == 1 && Leg.Orientation == enumSILegOrientations.East)
                {
                    border.BorderThickness = new Thickness(border.BorderThickness.Right, border.BorderThickness.Top, border.BorderThickness.Left, border.BorderThickness.Bottom);
                    // East puts the row headings in the last column, whose index equals the OD
                    // count.
                    Grid.SetColumn(border, movementVehicleODs.Count());
                }
                Children.Add(border);
            }

            // od column headings
            //
            for (var column = 0; column <= movementVehicleODs.Count(); column++)
            {
                ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                if (column <= 0)
                {
                    continue;
                }

                var text = new TextBlock
                {
                    FontSize = 24,
                    Foreground = Brushes.MediumBlue,
                    Padding = new Thickness(2),
                    Text = movementVehicleODs.ElementAt(column - 1).ODMovName,
                    LayoutTransform = new RotateTransform(-angle)
                };
                var border = new Border
                {
                    Child = text,
                    BorderThickness = new Thickness(2, 2, column == movementVehicleODs.Count() ? 2 : 0, 0),
                    BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                    Padding = new Thickness(3),
                    Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableRowHeaderBackgroundBrush")
                };
                Grid.SetColumn(border, column - (1 - columnOffset));
                Children.Add(border);
            }

            // cells, the first row holding the totals
            //
            for (var mcEnum = -1; mcEnum < movementClasses.Count(); mcEnum++)
            {
                // The totals row comes first with index -1 and a null class.
                var mc = movementClasses.ElementAtOrDefault(mcEnum);
                for (var odCol = 0; odCol < movementVehicleODs.Count(); odCol++)
                {
                    var od = movementVehicleODs.ElementAt(odCol);
                    FrameworkElement cell = null;

                    if (mcEnum != -1 && ItemTemplate != null)
                    {
                        cell = new ContentPresenter
                        {
                            ContentTemplate = ItemTemplate,
                            Content = GetDataSource_ODMC(mc.MC_class, od.Origin, od.Destination),
                            LayoutTransform = new RotateTransform(-angle)
                        };
                        // The same tab scheme as the volume-bin layout: class rows at (MC_class +
                        // 1) * 10 plus the OD sorting value.
                        KeyboardNavigation.SetTabIndex(cell, ((mc.MC_class + 1) * 10) + od.LocalDestinationForSorting);
                    }
                    else if (mcEnum == -1 && TotalTemplate != null)
                    {
                        // Totals content is the leg's OD in Input mode, or, in Output mode, the
                        // outputset OD filtered to possible and existing movements.
                        cell = new ContentPresenter
                        {
                            ContentTemplate = TotalTemplate ?? ItemTemplate,
                            Content = GetDataSource_OD(od.Origin, od.Destination),
                            LayoutTransform = new RotateTransform(-angle)
                        };
                        KeyboardNavigation.SetTabIndex(cell, od.LocalDestinationForSorting);
                    }
                    else if ((mcEnum != -1 && DataPath != null) || (mcEnum == -1 && TotalsDataPath != null))
                    {
                        // GetDataTotal and GetData return null when no value is found, and the
                        // TextBlock is then created with no text.
                        var text = mcEnum == -1
                            ? GetDataTotal(od.Origin, od.Destination)
                            : GetData(mc.MC_class, od.Origin, od.Destination);
                        cell = new TextBlock
                        {
                            FontSize = 24,
                            Padding = new Thickness(2),
                            Margin = new Thickness(2),
                            HorizontalAlignment = HorizontalAlignment.Right,
                            Text = text,
                            LayoutTransform = new RotateTransform(-angle)
                        };
                    }

                    if (cell == null)
                    {
                        continue;
                    }

                    var border = new Border
                    {
                        Child = cell,
                        BorderThickness = new Thickness(2, 2, odCol == movementVehicleODs.Count() - 1 ? 2 : 0, mcEnum == movementClasses.Count() - 1 ? 2 : 0),
                        BorderBrush = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogTableBorderBrush"),
                        Padding = new Thickness(1)
                    };

                    // disable cells without data
                    //
                    var valuesAsContent = cell as ContentPresenter;
                    // As above, empty template cells are disabled and shaded. GetFocusableElement
                    // then skips them, which also takes them out of Up and Down navigation.
                    if (valuesAsContent != null && valuesAsContent.Content == null)
                    {
                        border.IsHitTestVisible = false;
                        border.IsEnabled = false;
                        border.Background = (SolidColorBrush)Application.Current.MainWindow.TryFindResource("DialogDataCellDisabledBackgroundColourBrush");
                    }

                    Grid.SetRow(border, mcEnum + rowOffset);
                    Grid.SetColumn(border, odCol + columnOffset);
                    // The row's MinHeight tracks the tallest measured cell in that row.
                    border.Measure(new Size(200, 200));
                    RowDefinitions[mcEnum + rowOffset].MinHeight = Math.Max(RowDefinitions[mcEnum + rowOffset].MinHeight, border.DesiredSize.Height);
                    Children.Add(border);
                }
            }
        }
    }
}
