/*
 * Builds one or two WPF flow-document tables of trip-matrix values for an assign volume set: one
 * from each entry's Volume (assigned trips) and one from its RouteVolume (fixed trips). Setting
 * AssignVolumeSet either hands its VolumeBin to the inherited AssignVolumeBin property or rebuilds
 * directly. The bin handler moves the ChangesSubmitted subscription to the new bin and rebuilds
 * only when that bin is the set's own. Later ChangesSubmitted events queue a rebuild on the UI
 * dispatcher from a short-lived thread. CreateDocumentContent clears or fills each table according
 * to ShowAssignTrips and ShowFixedTrips, and populateTripMatrixTable lays the values out as a
 * zone-by-zone grid, an origin-first list or a destination-first list according to TripMatrixType.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace AlroVex.SI.UI.ReportFragments.VolumeStoreReportFragments
{
  /// <summary>
  /// The flow document element for the assign volume report network
  /// </summary>
  public partial class AssignVolumeStoreODVolumeFlowDoc : BaseAssignVolumeStoreFlowDocument
  {
    #region Static fields

    private static SitetypeToImageSourceConverter siteImageConverter;

    /// <summary>
    /// The dependency property of <c>ShowAssignTrips</c>
    /// </summary>
    public static DependencyProperty ShowAssignTripsProperty;

    /// <summary>
    /// The dependency property of <c>ShowFixedTrips</c>
    /// </summary>
    public static DependencyProperty ShowFixedTripsProperty;

    /// <summary>
    /// The dependency property of <c>MCClass</c>
    /// </summary>
    public static DependencyProperty MCClassProperty;

    /// <summary>
    /// The dependency property of <c>TripMatrixType</c>
    /// </summary>
    public static DependencyProperty TripMatrixTypeProperty;

    /// <summary>
    /// The dependency property of <c>AssignVolumeSet</c>
    /// </summary>
    public static DependencyProperty AssignVolumeSetProperty;

    /// <summary>
    /// The dependency property of <c>MCClassesForColumnMatrix</c>
    /// </summary>
    public static DependencyProperty MCClassesForColumnMatrixProperty;
    #endregion

    #region Static constructor

    /// <summary>
    /// Static constructor
    /// </summary>
    static AssignVolumeStoreODVolumeFlowDoc ()
    {
      siteImageConverter = new SitetypeToImageSourceConverter ();

      // No default metadata is given, so both flags start false and CreateDocumentContent clears
      // both tables until one is set; changing either flag does not itself trigger a rebuild,
      // since no change callback is registered.
      ShowAssignTripsProperty = DependencyProperty.Register ("ShowAssignTrips", typeof (bool), typeof (AssignVolumeStoreODVolumeFlowDoc));

      ShowFixedTripsProperty = DependencyProperty.Register ("ShowFixedTrips", typeof (bool), typeof (AssignVolumeStoreODVolumeFlowDoc));

      // Defaults to 0, which getValues treats as every movement class and which isIncludedMC
      // always admits.
      MCClassProperty = DependencyProperty.Register ("MCClass", typeof (int), typeof (AssignVolumeStoreODVolumeFlowDoc));

      TripMatrixTypeProperty = DependencyProperty.Register ("TripMatrixType", typeof (enumSITripMatrixDialogTypes), typeof (AssignVolumeStoreODVolumeFlowDoc));

      // The change callback routes every new value to AssignVolumeSetChanged on the owning
      // instance; the default is null, which that handler ignores.
      AssignVolumeSetProperty =
       DependencyProperty.Register
       (
       "AssignVolumeSetProperty", typeof (AssignVolumeSet), typeof (AssignVolumeStoreODVolumeFlowDoc),
       new UIPropertyMetadata (null, (s, e) => ((AssignVolumeStoreODVolumeFlowDoc) s).AssignVolumeSetChanged (e))
       );

      // Defaults to null; populateTripMatrixTable then falls back to the single MCClass value, and
      // it does the same for an empty sequence.
      MCClassesForColumnMatrixProperty = DependencyProperty.Register ("MCClassesForColumnMatrixProperty", typeof (IEnumerable<int>), typeof (AssignVolumeStoreODVolumeFlowDoc));
    }
    #endregion

    #region Constructor

    /// <summary>
    /// Initialises the class
    /// </summary>
    public AssignVolumeStoreODVolumeFlowDoc ()
    {
      // Loads the XAML that declares paraTripMatrixAssign, tableTripMatrixAssign and the
      // fixed-trip paragraph and table that CreateDocumentContent fills.
      InitializeComponent();
    }
    #endregion

    #region Properties

    /// <summary>
    /// Should the assigned trip matrices be displayed?
    /// </summary>
    public bool ShowAssignTrips
    { get { return (bool) GetValue (ShowAssignTripsProperty); } set { SetValue (ShowAssignTripsProperty, value); } }


    /// <summary>
    /// Should the fixed trip matrices be displayed?
    /// </summary>
    public bool ShowFixedTrips
    { get { return (bool) GetValue (ShowFixedTripsProperty); } set { SetValue (ShowFixedTripsProperty, value); } }


    /// <summary>
    /// The Movement class of the reports
    /// </summary>
    public int MCClass { get { return (int)GetValue (MCClassProperty); } set { SetValue (MCClassProperty, value); } }


    /// <summary>
    /// The type of the trip matrix table
    /// </summary>
    public enumSITripMatrixDialogTypes TripMatrixType
    { get { return (enumSITripMatrixDialogTypes) GetValue (TripMatrixTypeProperty); } set { SetValue (TripMatrixTypeProperty, value); } }


    /// <summary>
    /// The assign volume set
    /// </summary>
    public AssignVolumeSet AssignVolumeSet
    { get { return (AssignVolumeSet) GetValue (AssignVolumeSetProperty); } set { SetValue (AssignVolumeSetProperty, value); } }


    /// <summary>
    /// A list of the movement classes to display in the trip matrix tables
    /// </summary>
    public IEnumerable<int> MCClassesForColumnMatrix
    { get { return (IEnumerable<int>) GetValue (MCClassesForColumnMatrixProperty); } set { SetValue (MCClassesForColumnMatrixProperty, value); } }
    #endregion

    #region Property event handlers

    /// <summary>
    /// The assign volume set has changed
    /// </summary>
    /// <param name="args">The event data</param>
    protected void AssignVolumeSetChanged (DependencyPropertyChangedEventArgs args)
    {
      // A cleared set leaves whatever tables were last built in place.
      if (AssignVolumeSet == null)
        return;

      // With no bin yet, the set's bin is pushed into AssignVolumeBin and the build is left to
      // AssignVolumeBinPropertyChanged. When some bin is already present it is kept, even if it is
      // not this set's bin, and the content is rebuilt at once.
      if (AssignVolumeBin == null)
        AssignVolumeBin = AssignVolumeSet.VolumeBin;
      else
        CreateDocumentContent ();
    }

    /// <summary>
    /// Overridden. The value of the <c>AssignVolumeBin</c> property has changed
    /// </summary>
    /// <param name="args">The property event data</param>
    protected override void AssignVolumeBinPropertyChanged (DependencyPropertyChangedEventArgs args)
    {
      // Detaches from the replaced bin first, so its later submissions no longer rebuild this
      // document.
      if (args.OldValue is AssignVolumeBin oldValue && oldValue != null)
        oldValue.ChangesSubmitted -= VolumeBin_ChangesSubmitted;

      if (AssignVolumeBin == null)
        return;

      // The subscription follows the current bin, since the previous bin's handler was removed
      // above.
      AssignVolumeBin.ChangesSubmitted += VolumeBin_ChangesSubmitted;

      // Rebuilds only when the bin belongs to the current set. With no set, the null-conditional
      // yields null, which differs from the non-null bin, so nothing is built until
      // AssignVolumeSetChanged supplies a set.
      if (AssignVolumeSet?.VolumeBin != AssignVolumeBin)
        return;

      CreateDocumentContent ();
    }
    #endregion

    /// <summary>
    /// A change has submitted within the volumes
    /// </summary>
    /// <param name="sender">The sender of the event</param>
    /// <param name="e">The event's data</param>
    private void VolumeBin_ChangesSubmitted (object sender, EventArgs e)
    {
      // The handler returns as soon as the thread has started; the rebuild itself runs later
      // through the dispatcher.
      CreateDocumentContentInBackground();
    }

    /// <summary>
    /// Creates the content in the background
    /// </summary>
    private void CreateDocumentContentInBackground ()
    {
      // The new thread does no table work itself: it blocks on a synchronous Dispatcher.Invoke, so
      // CreateDocumentContent runs on the UI thread at Render priority.
      new System.Threading.Thread
      (
        new System.Threading.ThreadStart
        (
          () => Application.Current.Dispatcher.Invoke
          (
            System.Windows.Threading.DispatcherPriority.Render,
            new Action
            (
              () =>
              {
                try
                {
                  // The wait cursor covers the whole rebuild, and the finally block restores the
                  // normal cursor even when the build throws.
                  Mouse.OverrideCursor = Cursors.Wait;
                  CreateDocumentContent ();
                }
                finally
                {
                  Mouse.OverrideCursor = null;
                }
              }
            )
          )
        )
      )
      { Priority = System.Threading.ThreadPriority.Normal }.Start ();
    }

    /// <summary>
    /// Overridden. Creates the document content
    /// </summary>
    protected override void CreateDocumentContent ()
    {
      // Without a bin there are no zones to lay out, so both tables keep their previous content.
      if (AssignVolumeBin == null)
        return;

      // Each table is handled independently, so any combination of the two flags is valid.
      if (ShowAssignTrips)
        populateTripMatrixTable (TripMatrixType, true);
      else
      {
        // Hiding the assigned table clears its caption and rows and also sets the fixed
        // paragraph's margin to zero.
        paraTripMatrixAssign.Inlines.Clear();
        tableTripMatrixAssign.RowGroups.Clear();
        paraTripMatrixFixed.Margin = new Thickness (0);
      }

      if (ShowFixedTrips)
        populateTripMatrixTable (TripMatrixType, false);
      else
      {
        // Hiding clears the caption text and rows only; the columns stay until the next populate
        // clears them.
        paraTripMatrixFixed.Inlines.Clear ();
        tableTripMatrixFixed.RowGroups.Clear ();
      }
    }
    
    /// <summary>
    /// Create a table cell with a text that resembles the superscript from the report document
    /// </summary>
    /// <param name="text">The text to display</param>
    /// <returns>A table cell with a text that resembles the superscript from the report document</returns>
    protected TableCell createSpecialValueCell (string text)
    {
      // If the footnote brush resource is missing, TryFindResource returns null and the paragraph
      // foreground is set to null.
      var txt = new Paragraph (new Run (text));
      
      txt.TextAlignment = TextAlignment.Center;
      txt.Foreground = TryFindResource ("outputReportBrushSuperscriptFootNoteForeground") as Brush;

      return createCell (txt);
    }

    /// <summary>
    /// Create the cell with the appropriate resources for the borders
    /// </summary>
    /// <param name="parag">The paragraph to be part of the cell</param>
    /// <returns>The bordered cell holding the paragraph</returns>
    protected TableCell createCell (Paragraph parag)
    {
      // Every cell gets a half-unit border in the dialog group box brush; a missing resource gives
      // a null brush.
      var cell = new TableCell() { BorderThickness = new Thickness (0.5), BorderBrush = TryFindResource ("brushDialogGroupBoxBorder") as Brush };
      cell.Blocks.Add (parag);

      return cell;
    }

    /// <summary>
    /// Populates the trip matrix table
    /// </summary>
    /// <param name="tripMatrixType">The trip matrix type</param>
    /// <param name="showAssignTrips">Show the assign network trips table</param>
    private void populateTripMatrixTable (enumSITripMatrixDialogTypes tripMatrixType, bool showAssignTrips)
    {
      // true selects the assigned-trip table and false the fixed-trip table; the same flag later
      // picks Volume or RouteVolume.
      var t = showAssignTrips ? tableTripMatrixAssign : tableTripMatrixFixed;

      // Clears the rows and columns from the previous build so a rebuild does not duplicate them.
      t.RowGroups.Clear ();
      t.Columns.Clear ();

      var tableRowGroup = new TableRowGroup();

      // True for any class in the bin's included movement classes, plus 0 for all classes; the
      // included set is re-read from the bin on every call.
      Func<int, bool> isIncludedMC = m => AssignVolumeBin.SortedIncludedVolumeMCs.Select (mc => mc.MCClass).Union (new[] { 0 }).Contains (m);

      IEnumerable<int> mcs = new[] { MCClass };

      // Example: MCClassesForColumnMatrix = {0, 3, 7} with included classes {3, 5} gives mcs = {0,
      // 3}. A null or empty list leaves just MCClass, which is not filtered. mcs stays a lazy
      // query, so each later enumeration re-applies the filter.
      if (MCClassesForColumnMatrix != null && MCClassesForColumnMatrix.Count () > 0)
        mcs = MCClassesForColumnMatrix.Where (isIncludedMC);

      Func<AssignTripMatrixZoneODMC, double> tripValue = z => showAssignTrips ? z.Volume : z.RouteVolume;

      Func<int, IEnumerable<AssignTripMatrixZoneODMC>> getValues = mcClass =>
      {
        // Flattens the current-version class entries of every OD pair in the set's trip matrix.
        // Class 0 returns them all, so its cells are totals over every class. The query is
        // deferred and re-runs whenever it is enumerated.
        var allValues = AssignVolumeSet.TripMatrix.MatrixZoneODs.SelectMany (od => od.CurrentVersionMatrixZoneODMCs);
        return mcClass == 0 ? allValues : allValues.Where (v => v.MCClass == mcClass);
      };

      switch (tripMatrixType)
      {
        // One block per class: a bold title row, a header row of zone IDs, one row per origin zone
        // and a final attraction row.
        case enumSITripMatrixDialogTypes.ColumnMatrix:
          {
            const double FIRST_COL_WIDTH = 150;
            const double COL_WIDTH = 60;

            foreach (var mc in mcs)
            {
              var lastCol = new Thickness (0, 0, 0, 0);
              // One label column, one column per zone and a generation total column; with 4 zones,
              // cols is 6.
              var cols = AssignVolumeBin.ZonesCount + 2;

              var headerRow = new TableRow();
              var header = createDividerCell ($"{TryFindResource ($"mc_name_{mc}")} (veh)", cols);
              header.FontWeight = FontWeights.Bold;
              headerRow.Cells.Add (header);
              tableRowGroup.Rows.Add (headerRow);

              // Columns are rebuilt for every class, but each pass adds the same set, so the table
              // ends with cols columns: 150, then cols - 2 columns of 60, then 150.
              t.Columns.Clear ();
              t.Columns.Add (new TableColumn() { Width = new GridLength (FIRST_COL_WIDTH) });

              for (var col = 0; col < cols - 2; ++col)
                t.Columns.Add (new TableColumn() { Width = new GridLength (COL_WIDTH) });

              t.Columns.Add (new TableColumn() { Width = new GridLength (FIRST_COL_WIDTH) });

              // With 4 zones this is 300 + 60 * 4 + 50 = 590. MinPageWidth only grows here, so a
              // wider earlier build keeps the page wide.
              var maxContentWidth = 300 + COL_WIDTH * (cols - 2) + 50;

              MinPageWidth = Math.Max (MinPageWidth, maxContentWidth);

              // Header

              var rowHeader = new TableRow();

              rowHeader.Cells.Add (createRowHeaderCell (TryFindResource ("reportAssignNetworkTripMatrixOriginDestinationText") as string, lastCol, TextAlignment.Center, FontWeights.Bold));

              // Zone headers are shortened by GetTruncatedID to fit the 60-wide columns, while the
              // row labels below keep the full ID.
              foreach (var zone in AssignVolumeBin.SortedZones)
                rowHeader.Cells.Add (createRowHeaderCell (GetTruncatedID (zone.ID), lastCol, TextAlignment.Center, FontWeights.Bold));

              rowHeader.Cells.Add (createRowHeaderCell (TryFindResource ("reportAssignNetworkTripMatrixGenerationText") as string, lastCol, TextAlignment.Center, FontWeights.Bold));
              tableRowGroup.Rows.Add (rowHeader);

              // Assign network trip matrix ODs

              var values = getValues (mc);

              foreach (var zone1 in AssignVolumeBin.SortedZones)
              {
                var rowZone1 = new TableRow();
                rowZone1.Cells.Add (createBorderedValueCell (zone1.ID, FontWeights.Bold));

                foreach (var zone2 in AssignVolumeBin.SortedZones)
                {
                  // The cell for row zone1 and column zone2 sums every entry with that origin and
                  // destination, filtering the full value sequence again for each cell.
                  var val = values.Where (z => z.MatrixZoneOD.OriginZone == zone1 && z.MatrixZoneOD.DestinationZone == zone2).Sum (tripValue);
                  rowZone1.Cells.Add (createBorderedValueCell (val.ToString()));
                }

                // Generation total: everything leaving zone1, whatever the destination.
                var zoneTotal = values.Where (z => z.MatrixZoneOD.OriginZone == zone1).Sum (tripValue);
                rowZone1.Cells.Add (createBorderedValueCell (zoneTotal.ToString()));
                tableRowGroup.Rows.Add (rowZone1);
              }

              // Totals

              var rowZone2Tot = new TableRow();
              // Grand total accumulated from the attraction totals, so it equals their sum.
              double zonesTot = 0;
              rowZone2Tot.Cells.Add (createBorderedValueCell (TryFindResource ("reportAssignNetworkTripMatrixAttractionText") as string));
              foreach (var zone2 in AssignVolumeBin.SortedZones)
              {
                // Attraction total for each destination column. These totals are formatted with
                // F0, while body cells use the default double formatting.
                var val = values.Where (z => z.MatrixZoneOD.DestinationZone == zone2).Sum (tripValue);

                rowZone2Tot.Cells.Add (createBorderedValueCell (val.ToString ("F0")));
                zonesTot += val;
              }
              rowZone2Tot.Cells.Add (createBorderedValueCell (zonesTot.ToString ("F0")));
              tableRowGroup.Rows.Add (rowZone2Tot);
            }

            break;
          }
        // Origin-first list: one row per generating origin and attracting destination pair, a
        // per-origin total row after each origin's block, and a final total row.
        case enumSITripMatrixDialogTypes.ODMatrix:
          {
            const double COL_WIDTH = 150;

            var padding = new Thickness (5, 0, 0, 0);
            // Example: mcs = {0, 3} gives 5 columns, each 150 wide.
            var columns = 3 + mcs.Count();

            for (var i = 0; i < columns; i++)
              t.Columns.Add (new TableColumn() { Width = new GridLength (COL_WIDTH) });

            var rowHeader = new TableRow();

            rowHeader.Cells.Add (createRowHeaderCell (TryFindResource ("reportAssignNetworkTripMatrixOriginZoneText") as string, padding));
            rowHeader.Cells.Add (createRowHeaderCell (TryFindResource ("reportAssignNetworkTripMatrixDestinationZoneText") as string, padding));

            // The header lists only classes passing isIncludedMC, while the value loops below use
            // mcs unfiltered.
            foreach (var mc in mcs.Where (isIncludedMC))
              rowHeader.Cells.Add (createRowHeaderCell ($"{TryFindResource ($"mc_name_{mc}")} (veh)", padding));

            tableRowGroup.Rows.Add (rowHeader);

            // Assign network trip matrix ODs

            foreach (var zoneOrigin in AssignVolumeBin.SortedZones.Where (z => z.CanGenerateDesireLines))
            {
              // Pairs follow SortedZones order, using only origins that can generate and
              // destinations that can attract.
              foreach (var zoneDest in AssignVolumeBin.SortedZones.Where (z => z.CanAttractDesireLines))
              {
                var rowOD = new TableRow();

                foreach (var mc in mcs)
                {
                  // The two ID cells are added before the first class value; with mcs empty, the
                  // row stays empty.
                  if (rowOD.Cells.Count == 0)
                  {
                    rowOD.Cells.Add (createBorderedValueCell (zoneOrigin.ID, TextAlignment.Left));
                    rowOD.Cells.Add (createBorderedValueCell (zoneDest.ID, TextAlignment.Left));
                  }

                  var val = getValues (mc).Where (v => v.MatrixZoneOD.OriginZone == zoneOrigin && v.MatrixZoneOD.DestinationZone == zoneDest).Sum (tripValue);
                  rowOD.Cells.Add (createBorderedValueCell (val.ToString(), TextAlignment.Left));
                }
                tableRowGroup.Rows.Add (rowOD);
              }

              // Totals

              var TotalGen = createBorderedValueCell (string.Format (TryFindResource ("reportAssignNetworkTripMatrixTotalGeneratedText") as string, zoneOrigin.ID), TextAlignment.Left);
              // Spans the origin and destination columns so the class totals line up under their
              // headers.
              TotalGen.ColumnSpan = 2;
              var rowTotal = new TableRow();
              rowTotal.Cells.Add (TotalGen);

              foreach (var mc in mcs)
              {
                // The origin total covers every destination in the data, not only the attracting
                // zones listed above.
                var val = getValues (mc).Where (v => v.MatrixZoneOD.OriginZone == zoneOrigin).Sum (tripValue);
                rowTotal.Cells.Add (createBorderedValueCell (val.ToString(), TextAlignment.Left));
              }

              tableRowGroup.Rows.Add (rowTotal);
            }

            // Totals

            var totalTrips = createBorderedValueCell (TryFindResource ("reportAssignNetworkTripMatrixTotalTripsText") as string, TextAlignment.Left);
            totalTrips.ColumnSpan = 2;

            var rowFooter = new TableRow (); 
            rowFooter.Cells.Add (totalTrips);

            foreach (var mc in mcs)
            {
              // The footer sums every entry of the class, regardless of zone flags.
              var val = getValues (mc).Sum (tripValue);
              rowFooter.Cells.Add (createBorderedValueCell (val.ToString(), TextAlignment.Left));
            }

            tableRowGroup.Rows.Add (rowFooter);

            break;
          }
        // Destination-first mirror of ODMatrix: the destination and origin columns swap, and rows
        // group by attracting destination, ending in per-destination attraction totals.
        case enumSITripMatrixDialogTypes.DOMatrix:
          {
            const double COL_WIDTH = 150;

            var padding = new Thickness (5, 0, 0, 0);
            var columns = 3 + mcs.Count();

            for (var i = 0; i < columns; i++)
              t.Columns.Add (new TableColumn() { Width = new GridLength (COL_WIDTH) });

            var rowHeader = new TableRow();

            rowHeader.Cells.Add (createRowHeaderCell (TryFindResource ("reportAssignNetworkTripMatrixDestinationZoneText") as string, padding));
            rowHeader.Cells.Add (createRowHeaderCell (TryFindResource ("reportAssignNetworkTripMatrixOriginZoneText") as string, padding));

            // Unlike the ODMatrix header, class columns here are not filtered by isIncludedMC.
            foreach (var mc in mcs)
              rowHeader.Cells.Add (createRowHeaderCell ($"{TryFindResource ($"mc_name_{mc}")} (veh)", padding));

            tableRowGroup.Rows.Add (rowHeader);

            // Assign network trip matrix ODs

            foreach (var zoneDest in AssignVolumeBin.Zones.Where (z => z.CanAttractDesireLines))
            {
              // Zones follow the bin's Zones collection rather than SortedZones.
              foreach (var zoneOrigin in AssignVolumeBin.Zones.Where (z => z.CanGenerateDesireLines))
              {
                var rowOD = new TableRow();

                foreach (var mc in mcs)
                {
                  if (rowOD.Cells.Count == 0)
                  {
                    rowOD.Cells.Add (createBorderedValueCell (zoneDest.ID, TextAlignment.Left));
                    rowOD.Cells.Add (createBorderedValueCell (zoneOrigin.ID, TextAlignment.Left));
                  }

                  var val = getValues (mc).Where (v => v.MatrixZoneOD.OriginZone == zoneOrigin && v.MatrixZoneOD.DestinationZone == zoneDest).Sum (tripValue);
                  rowOD.Cells.Add (createBorderedValueCell (val.ToString(), TextAlignment.Left));
                }
                tableRowGroup.Rows.Add (rowOD);
              }

              // Totals

              var TotalAttr = createBorderedValueCell (string.Format (TryFindResource ("reportAssignNetworkTripMatrixTotalAttactedText") as string, zoneDest.ID), TextAlignment.Left);
              TotalAttr.ColumnSpan = 2;
              var rowTotal = new TableRow();
              rowTotal.Cells.Add (TotalAttr);

              foreach (var mc in mcs)
              {
                // Attraction total for this destination across all origins in the data.
                var val = getValues (mc).Where (v => v.MatrixZoneOD.DestinationZone == zoneDest).Sum (tripValue);
                rowTotal.Cells.Add (createBorderedValueCell (val.ToString(), TextAlignment.Left));
              }

              tableRowGroup.Rows.Add (rowTotal);
            }

            // Totals

            var totalTrips = createBorderedValueCell (TryFindResource ("reportAssignNetworkTripMatrixTotalTripsText") as string, TextAlignment.Left);
            totalTrips.ColumnSpan = 2;

            var rowFooter = new TableRow (); 
            rowFooter.Cells.Add (totalTrips);

            foreach (var mc in mcs)
            {
              var val = getValues (mc).Sum (tripValue);
              rowFooter.Cells.Add (createBorderedValueCell (val.ToString(), TextAlignment.Left));
            }

            tableRowGroup.Rows.Add (rowFooter);

            break;
          }
      }

      // Added once after the switch; a type matching no case leaves an empty row group and no
      // columns.
      t.RowGroups.Add (tableRowGroup);
    }

    /// <summary>
    /// Shortens a zone ID so that it fits into a matrix column
    /// </summary>
    /// <param name="ID">The zone ID</param>
    /// <returns>The ID, or a shortened form of it</returns>
    public string GetTruncatedID (string ID)
    {
      // Same width as COL_WIDTH in the column matrix, where these IDs appear as headers.
      const double ID_WIDTH = 60;
      var id1 = ID;
      var id = ID;
      
      // A bold default TextBlock supplies the font family, size, style and stretch used for
      // measuring, matching the bold zone headers.
      var txtBlock = new TextBlock();
      txtBlock.FontWeight = FontWeights.Bold;

      var formattedText = new FormattedText
      (
        ID, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface (txtBlock.FontFamily, txtBlock.FontStyle, txtBlock.FontWeight, txtBlock.FontStretch), txtBlock.FontSize, Brushes.Black, new NumberSubstitution(), VisualTreeHelper.GetDpi (txtBlock).PixelsPerDip
      );

      // IDs narrower than 60 come back unchanged.
      if (formattedText.Width < ID_WIDTH)
        return ID;

      // Grows the prefix in front of ".." and the last character until the text exceeds 60, while
      // id1 keeps the last candidate that fit. Example: for "ABCDEFGH", if "A..H" and "AB..H" fit
      // but "ABC..H" does not, the result is "AB..H".
      for (var charCount = 1; charCount < ID.Length - 1; ++charCount)
      {
        id = ID.Substring (0, charCount) + ".." + ID.Substring (ID.Length - 1);

        formattedText = new FormattedText
        (
          id, System.Globalization.CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface (txtBlock.FontFamily, txtBlock.FontStyle, txtBlock.FontWeight, txtBlock.FontStretch), txtBlock.FontSize, Brushes.Black, VisualTreeHelper.GetDpi (txtBlock).PixelsPerDip
        );

        if (formattedText.Width > ID_WIDTH)
          break;

        id1 = id;
      }

      // If no candidate fit, id1 is still ID, so the last tried candidate ("A..H" in the example)
      // is returned. An ID of two characters or fewer skips the loop and comes back whole.
      return ID != id1 ? id1 : id;
    }
  }
}
