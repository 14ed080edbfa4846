/*
 * Builds a report page that draws the network's summary routes as a lane diagram, colours each
 * lane from a per-lane output property, and adds a matching legend, footnotes and notes.
 * CreateDocumentContent does all of the work, and it runs again whenever MovementDisplayInfo
 * changes, whenever the template fragment changes while a Network is set, and whenever the route
 * output options event fires. Each rebuild disposes the previous NetworkLayout and builds a new
 * one. It then recolours the site lanes, places the diagram in sectionContainer and inserts or
 * removes the note, legend, footnote and signal coordination sections in the parent FlowDocument.
 * The two fields carry state from one rebuild to the next: the live layout and the N9 footnote row
 * added by the previous legend.
 */
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkRoutesLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkRoutesLaneDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        #region Fields

        /// <summary>
        /// Layout built by the most recent CreateDocumentContent. It is disposed and replaced on
        /// every rebuild, and it is null after an early return or before the first build.
        /// </summary>
        private AlroVex.SI.Graphics.Layout.Network.NetworkLayout _networkLayout;
        /// <summary>
        /// N9 footnote row that CreateLegend added to tablerowgroupFootNote for displays 24 to 26.
        /// It is kept so the next rebuild can remove it before possibly adding it again, which
        /// prevents duplicate rows; it is null when no such row is present.
        /// </summary>
        private TableRow _rowN9;

        #endregion

        #region Constructors

        /// <summary>
        /// Only the XAML is loaded here, which creates the named sections used later. No content is
        /// built until Network, the template fragment or MovementDisplayInfo is set.
        /// </summary>
        public NetworkRoutesLaneDisplayFlowDoc()
        {
            InitializeComponent();
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Moves the subscription to the static route output options event from the old Network
        /// value to the new one. The subscription exists only while Network is non-null, and the
        /// static event holds a reference to this document for as long as it is subscribed.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Route_Output_Changed -= 
                                UserSettingsManager_NetworkRoute_Output_Changed;
            }
            if (e.NewValue != null)
            {
                AlroVex.SI.UI.Classes.UserSettingsManager.Options_Route_Output_Changed += 
                                UserSettingsManager_NetworkRoute_Output_Changed;
            }
            base.NetworkPropertyChanged(e);
        }

        /// <summary>
        /// The rebuild runs after the base handler, and only when a Network is set, because
        /// CreateDocumentContent reads Network members directly.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Network != null) CreateDocumentContent();
        }
        /// <summary>
        /// A change to the route output options triggers a full rebuild, because the new layout
        /// reads IsRouteShownAsPartOfNetwork when it is constructed.
        /// </summary>
        private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Properties


        /// <summary>
        /// Gives read-only access to the current diagram. Callers see null before the first build
        /// or after a rebuild that returned early.
        /// </summary>
        public NetworkLayout NetworkLayout
        {
            get { return _networkLayout; }
        }

        /// <summary>
        /// The change callback forwards every value change, including a change to null, to
        /// OnMovementDisplayInfoChanged, so each assignment rebuilds the whole document.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(NetworkRoutesLaneDisplayFlowDoc), new PropertyMetadata((s, e) => ((NetworkRoutesLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e)));

        #endregion

        #region Methods

        /// <summary>
        /// Any exception thrown by Dispose is swallowed, and the field is cleared in finally. A
        /// later rebuild therefore never disposes the same layout twice.
        /// </summary>
        private void DisposeNetworkLayout()
        {
            if (_networkLayout != null)
            {
                try
                {
                    _networkLayout.Dispose();
                }
                catch { }
                finally
                {
                    _networkLayout = null;
                }
            }
        }

        /// <summary>
        /// Builds the whole document in a fixed order: the short lane note, the diagram, the
        /// legend, the footnotes and the signal coordination reference. The order matters because
        /// each later section is inserted after the nearest earlier section that is present. If
        /// Output or MovementDisplayInfo is null, the method returns right after disposing the old
        /// layout, leaving the previous sections and diagram block as they were.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            DisposeNetworkLayout();

            if (Output == null)
                return;

            if (MovementDisplayInfo == null)
                return;

            // Footnotes settings (standard report, then report template)
            bool foot2 = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings
                            .FirstOrDefault(s => s.ReportID == 204)
                            .StandardReportFragmentSettings.FirstOrDefault()
                            .FootnotesVisible;

            // When a template fragment is present, its settings decide visibility; otherwise the
            // first fragment setting of standard report 204 decides. The standard values are read
            // in both cases.
            bool foot1 = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible.Value;

            // Legend settings (standard report, then report template)
            bool leg2 = AlroVex.SI.UI.Classes.UserSettingsManager.StandardReportSettings
                            .FirstOrDefault(s => s.ReportID == 204)
                            .StandardReportFragmentSettings.FirstOrDefault()
                            .LegendVisible;

            bool leg1 = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.LegendVisible.Value;

            // Example: a template fragment with FootnotesVisible false hides the footnotes even if
            // report 204 shows them; with no fragment, report 204's value applies.
            bool footnotesVisible = UserRepTemplateReportFragment != null ? foot1 : foot2;
            bool legendVisible = UserRepTemplateReportFragment != null ? leg1 : leg2;

            // The sections are assumed to be direct blocks of the FlowDocument that holds
            // sectionContainer. If that parent is not a FlowDocument, every insert and remove step
            // is skipped, but the diagram is still rebuilt.
            FlowDocument document = sectionContainer.Parent as FlowDocument;

            // Short lane note for queue storage ratio displays
            if (footnotesVisible &&
                (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" ||
                 MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                // The note is shown only for the two queue storage ratio displays and only when
                // footnotes are visible. It goes before every other block, so it heads the
                // document.
                if (document != null)
                {
                    if (!document.Blocks.Contains(LaneDisplayNoteSection))
                    {
                        document.Blocks.InsertBefore(document.Blocks.FirstBlock, LaneDisplayNoteSection);
                    }

                    // The note text depends on whether the network includes short lanes when it
                    // determines the approach queue storage ratio.
                    Run shortLaneIncludedRun = FindName("shortLaneIncluded") as Run;
                    if (Network.IsShortlaneQueueStorageRatioIncl)
                        shortLaneIncludedRun.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                    else
                        shortLaneIncludedRun.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
            }
            else if (document != null && document.Blocks.Contains(LaneDisplayNoteSection))
            {
                // Any other display or footnote setting removes the note, so switching displays
                // does not leave a stale note behind.
                document.Blocks.Remove(LaneDisplayNoteSection);
            }

            // Network layout of the routes included in the summary
            var routes = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

            // Only routes flagged for the multi-route summary are drawn. The query is materialised
            // with ToList so the layout holds a fixed list.
            _networkLayout = new AlroVex.SI.Graphics.Layout.Network.NetworkLayout(NetworkLayoutStyle.LaneDisplay, false, true, false)
            {
                Routes = routes.ToList(),
                ShowRouteArrows = false,
                Network = Network,
                ShowRouteAsPartOfNetwork = AlroVex.SI.UI.Classes.UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork,
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Site context menus
            foreach (var child in _networkLayout.Children)
            {
                // Children of other types, such as lane links, are skipped here.
                FullNetworkLayoutControl siteControl = child as FullNetworkLayoutControl;
                if (siteControl == null)
                    continue;

                SiteLayout siteLayout = siteControl.Layout;
                NetworkSite networkSite = siteControl.NetworkSite;
                // Sites without a NetworkSite get no context menu.
                if (networkSite != null)
                {
                    siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
                }
            }

            // The exact opacity value 0.5 decides the colouring. Sites drawn at that opacity have
            // every lane set to white, and all other sites are coloured from the lane output.
            foreach (var control in _networkLayout.Children.OfType<FullNetworkLayoutControl>())
            {
                if (control.Layout.Opacity == 0.5)
                {
                    // Site not on a route
                    SetLaneColoursConnectingNetworkSites(control.Layout);
                }
                else
                {
                    // Set lane colours
                    SetLaneColours(control.Layout);
                }
            }

            // Lane links are refreshed only after every site's lanes have been coloured.
            foreach (var laneLink in _networkLayout.Children.OfType<FullNetworkLayoutLaneLinkControl>())
            {
                laneLink.Refresh();
            }

            // The minimum page width grows to fit the diagram plus a 50 margin but never shrinks.
            // Example: at 600 with a layout width of 800 it becomes 850; with a layout width of
            // 400 it stays 600. A NaN layout width leaves an existing value unchanged.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = _networkLayout.Width + 50;
            }
            else if (!double.IsNaN(_networkLayout.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
            }

            // The copy sizes are four times the layout size. Example: a 300 by 200 layout copies
            // at 1200 by 800.
            BitmappableBlockUIContainer blockLayout = new BitmappableBlockUIContainer(_networkLayout)
            {
                PreferredCopySourceWidth = _networkLayout.Width * 4,
                PreferredCopySourceHeight = _networkLayout.Height * 4,
                PreferredCopyWidth = _networkLayout.Width * 4,
                PreferredCopyHeight = _networkLayout.Height * 4,
            };

            // Clearing first keeps a single diagram block in sectionContainer across rebuilds.
            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(blockLayout);

            // Legend

            if (legendVisible)
            {
                // A missing legend section is placed directly after the diagram section.
                if (document != null && !document.Blocks.Contains(sectionLegend))
                {
                    // Add the legend after the routes section
                    document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
                }

                // The legend content is filled again on each rebuild while the legend is shown.
                CreateLegend();
            }
            else
            {
                // Do not show legend section
                if (document != null && document.Blocks.Contains(sectionLegend))
                {
                    document.Blocks.Remove(sectionLegend);
                }
            }

            // Footnotes section

            if (footnotesVisible)
            {
                // Footnotes go after the legend when it is present and otherwise after the
                // diagram. This keeps the order diagram, legend, footnotes.
                if (document != null && !document.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }

                // This call can remove the footnote section again if it produces no text lines.
                populateLegendFootnotes();
            }
            else
            {
                // Remove Footnotes section
                if (document != null && document.Blocks.Contains(sectionLegendFootnotes))
                {
                    document.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            // Signal coordination
            if (MovementDisplayInfo.Movementdisplay_id == 32 && legendVisible)
            {
                // The signal coordination reference appears only for display 32 with the legend
                // visible. It is inserted after the last of footnotes, legend or diagram that is
                // present.
                if (document != null && !document.Blocks.Contains(SignalCoordinationReference))
                {
                    if (document.Blocks.Contains(sectionLegendFootnotes))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                    }
                    else if (document.Blocks.Contains(sectionLegend))
                    {
                        document.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                    }
                    else
                    {
                        document.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                    }
                }

                // Display the signal coordination reference
                AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else
            {
                // Do not show 
                if (document != null && document.Blocks.Contains(SignalCoordinationReference))
                {
                    // Removing the reference otherwise means a switch to another display drops it.
                    document.Blocks.Remove(SignalCoordinationReference);
                }
            }

            // The base class runs only after all sections are in their final place.
            base.CreateDocumentContent();
        }

        /// <summary>
        /// Sets every SiteLane item on every leg of this site to white, whatever its item type.
        /// </summary>
        private void SetLaneColoursConnectingNetworkSites(SiteLayout layout)
        {
            foreach (var siteLeg in layout.SiteLegs)
            {
                foreach (var lane in siteLeg.LegItems.OfType<SiteLane>())
                {
                    lane.OverrideColour = Colors.White;
                }
            }
        }

        /// <summary>
        /// Colours each lane by reading the Output_lane property named by
        /// MovementDisplayInfo.Property_arrowcolor_vehicle. Items that are not lanes, lanes without
        /// output and, under the Bubble option, lanes on legs no included route enters are set to
        /// white instead.
        /// </summary>
        private void SetLaneColours(SiteLayout layout)
        {
            // The integer option stored on Network is cast to the enum so it can be compared with
            // Bubble.
            AlroVex.SI.Resources.enumSIMultiRouteSummaryOptions multiRouteSummaryOption = (enumSIMultiRouteSummaryOptions)Network.MultiRoutesSummaryOption;

            foreach (var siteLeg in layout.SiteLegs)
            {
                foreach (var lane in siteLeg.LegItems.OfType<SiteLane>())
                {
                    // Items typed as SiteLane but not of lane type, such as other leg items, are
                    // always shown white and never take the display colour, as are lanes without
                    // output.
                    if (lane.LegItemType != AlroVex.SI.Resources.enumSILegItemTypes.Lane || lane.LaneOutput == null)
                    {
                        lane.OverrideColour = Colors.White;
                    }
                    else if ((multiRouteSummaryOption == enumSIMultiRouteSummaryOptions.Bubble) &&
                             (!Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary == true).Any(r =>
                             r.RouteNwSites.Any(rns => rns.NetworkSite.Site == layout.Site &&
                             rns.Origin == siteLeg.Orientation))))
                    {
                        // Under Bubble, a leg stays white unless some included route has a route
                        // site on this layout's site whose Origin equals the leg's Orientation.
                        // Example: if the only included route enters from a leg with orientation
                        // S, lanes on the other legs are white.
                        lane.OverrideColour = Colors.White;
                    }
                    else
                    {
                        // The property is looked up by name through reflection, so it must exist
                        // on Output_lane and return a SolidColorBrush; only that brush's Color is
                        // kept.
                        var colorBrush = (SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(lane.LaneOutput);

                        lane.OverrideColour = colorBrush.Color;
                    }
                }
            }
        }

        /// <summary>
        /// Fills paragLegendComment with the delay model message for the current display, one Run
        /// per text line with a LineBreak between lines. It also places the footnote section with
        /// the same ordering rule as CreateDocumentContent, or removes it when there is nothing to
        /// show.
        /// </summary>
        private void populateLegendFootnotes()
        {
            Paragraph paragLegendComment = FindName("paragLegendComment") as Paragraph;
            // Clearing first stops lines from earlier rebuilds from accumulating.
            paragLegendComment.Inlines.Clear();

            var footnotes = new StringBuilder();

            // Footnotes


            AlroVex.SI.Resources.enumSIResourcesMovementDisplays movementDisplay = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // Any overriding methodology footnotes
            footnotes.AppendLine(AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayDelayModelMessage(Network, false, movementDisplay));


            if (footnotes.Length > 0)
            {
                // Place section in document
                FlowDocument sectionLegendFootnotesParent = (sectionContainer.Parent as FlowDocument);
                // Ensures the section is present, after the legend when there is one and otherwise
                // after the diagram.
                if (sectionLegendFootnotesParent != null && !sectionLegendFootnotesParent.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (sectionLegendFootnotesParent.Blocks.Contains(sectionLegend))
                    {
                        sectionLegendFootnotesParent.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        sectionLegendFootnotesParent.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }

                // Create a run for each line

                var str = footnotes.ToString().Trim().Split('\n');
                // addRun records whether any non-empty line was added. Example: an empty message
                // leaves only a line terminator, which Trim reduces to an empty string; the single
                // empty piece is skipped and the section is removed below.
                bool addRun = false;
                for (int i = 0; i < str.Length; i++)
                {

                    // Splitting on '\n' leaves a trailing '\r' on each CRLF line. Example:
                    // "A\r\nB" splits into "A\r" and "B", which become "A" and "B".
                    var r = str[i].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                    if (string.IsNullOrEmpty(r))       // Protect agains a trailing \r
                        continue;

                    // Carriage return if preceded by another item
                    if (paragLegendComment.Inlines.Count > 0)
                        paragLegendComment.Inlines.Add(new LineBreak());

                    // A LineBreak is added before each Run except the first, so the text has no
                    // leading or trailing blank line.
                    paragLegendComment.Inlines.Add(new Run(r));
                    addRun = true;
                }

                if (!addRun)
                {
                    // Not needed
                    FlowDocument parent = (sectionContainer.Parent as FlowDocument);
                    if (parent != null && parent.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parent.Blocks.Remove(sectionLegendFootnotes);
                    }
                }

                // FindResource throws if the key is missing; the NaN fallback applies only when
                // the resource value is null.
                paragLegendComment.FontSize = (Double?)(FindResource("outputReportFontSizeTableContent")) ?? double.NaN;
            }
            else
            {
                // Remove from document
                FlowDocument parent = (sectionContainer.Parent as FlowDocument);
                if (parent != null && parent.Blocks.Contains(sectionLegendFootnotes))
                {
                    parent.Blocks.Remove(sectionLegendFootnotes);
                }
            }
        }

        /// <summary>
        /// Sets the arrow colour description, then fills the legend cells and rating texts for the
        /// current display. Displays 27 and 28 use capacity reduction classes, displays 24 to 26
        /// use a continuous entry and the N9 footnote, and every other display uses six rating
        /// classes. Cells that the chosen case does not touch keep whatever content they already
        /// had.
        /// </summary>
        private void CreateLegend()
        {
            // Create movement display legend

            runMovDisplayArrowColorDescription.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // These elements are looked up by name. cellLegendContinuous and
            // runMovDisplayArrowColorDescription are used through their generated fields instead.
            TableCell cellLegendExcellent = FindName("cellLegendExcellent") as TableCell;
            TableCell cellLegendVeryGood = FindName("cellLegendVeryGood") as TableCell;
            TableCell cellLegendGood = FindName("cellLegendGood") as TableCell;
            TableCell cellLegendFair = FindName("cellLegendFair") as TableCell;
            TableCell cellLegendPoor = FindName("cellLegendPoor") as TableCell;
            TableCell cellLegendVeryPoor = FindName("cellLegendVeryPoor") as TableCell;
            BindableRun RunLegendRatingText_Excellent = FindName("RunLegendRatingText_Excellent") as BindableRun;
            BindableRun RunLegendRatingText_VeryGood = FindName("RunLegendRatingText_VeryGood") as BindableRun;
            BindableRun RunLegendRatingText_Good = FindName("RunLegendRatingText_Good") as BindableRun;
            BindableRun RunLegendRatingText_Fair = FindName("RunLegendRatingText_Fair") as BindableRun;
            BindableRun RunLegendRatingText_Poor = FindName("RunLegendRatingText_Poor") as BindableRun;
            BindableRun RunLegendRatingText_VeryPoor = FindName("RunLegendRatingText_VeryPoor") as BindableRun;
            BindableRun RunLegendRatingText_ContinuousMov = FindName("RunLegendRatingText_ContinuousMov") as BindableRun;

            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                case 27:
                case 28:

                    // Populate legned
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                    RunLegendRatingText_Excellent.Text = AlroVex.SI.Data.MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                    RunLegendRatingText_VeryGood.Text = AlroVex.SI.Data.MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                    RunLegendRatingText_Good.Text = AlroVex.SI.Data.MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                    RunLegendRatingText_Fair.Text = AlroVex.SI.Data.MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                    // Display 28 adds a fifth entry, for user capacity adjustment, in the Poor
                    // slot.
                    if (MovementDisplayInfo.Movementdisplay_id == 28)
                    {
                        // User capacity adjustment
                        PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                        RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                    }

                    break;

                case 24:
                case 25:
                case 26:

                    // Only the first site with a flagged lane adds the continuous legend entry and
                    // the N9 footnote row, so at most one row is added per call. An N9 row added by
                    // an earlier rebuild is removed first.
                    if (_rowN9 != null) { tablerowgroupFootNote.Rows.Remove(_rowN9); _rowN9 = null; }
                    // Sites are checked in Network.NetworkSites order, and sites without an output
                    // set are skipped. The break stops the scan at the first site with a lane
                    // whose flag is 1.
                    foreach (NetworkSite networkSite in Network.NetworkSites)
                    {
                        if (networkSite.SiteOutputset == null)
                        {
                            continue;
                        }

                        if (networkSite.SiteOutputset.Output_legs.Any(leg => leg.Output_lanes.Any(lane => lane.Queue_maxback_percentile_flag == 1)))
                        {
                            // This site's legs have a queue flag of 1, so use this legend
                            PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_Other");
                            RunLegendRatingText_ContinuousMov.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Other);

                            // Create TableRow
                            var tableRow = new TableRow();

                            // Create TableCell for the number
                            tableRow.Cells.Add(createFootNoteNumCell("N9"));

                            // Create Paragraph for the text
                            var para = new Paragraph(new Run(TryFindResource("reportLaneSummaryFootnote_N9") as string))
                            {
                                TextAlignment = TextAlignment.Left,
                                Foreground = TryFindResource("outputReportBrushTextFootNoteForeground") as Brush
                            };

                            // Create TableCell for the text
                            tableRow.Cells.Add(new TableCell(para));

                            // Add items to tablerowgroup
                            tablerowgroupFootNote.Rows.Add(tableRow);
                            // The row is remembered so the next call can remove it.
                            _rowN9 = tableRow;

                            break;
                        }
                    }
                    break;

                default:

                    // Populate legned
                    PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                    PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                    PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                    PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                    PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                    RunLegendRatingText_Excellent.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                    RunLegendRatingText_VeryGood.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                    RunLegendRatingText_Good.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                    RunLegendRatingText_Fair.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                    RunLegendRatingText_Poor.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                    RunLegendRatingText_VeryPoor.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

                    // Display 32 also shows a not-applicable entry in the continuous cell.
                    if (MovementDisplayInfo.Movementdisplay_id == 32)
                    {
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");

                        RunLegendRatingText_ContinuousMov.Text = AlroVex.SI.Data.MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA);
                    }
                    break;
            }
        }

        /// <summary>
        /// Builds a legend colour swatch from a style and a brush resource. TryFindResource returns
        /// null for a missing key, which leaves the swatch style or fill unset.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();
            Rectangle element = new Rectangle();
            element.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            element.Fill = TryFindResource(brushResKey) as Brush;
            PopulateLegendCell(cell, element);
        }
        /// <summary>
        /// Wraps the element in a border two units larger with 1 unit of padding and shows it as an
        /// image rendered at twice that size. Example: a 20 by 10 swatch gives a 22 by 12 border
        /// and a 44 by 24 source image, displayed at 22 by 12.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();
            Border border = new Border();
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1.0);
            border.Background = Brushes.Transparent;
            border.Child = element;
            Paragraph block = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2.0, border.Height * 2.0)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height
            });
            block.TextAlignment = TextAlignment.Center;
            block.Inlines.Add(new Run(""));
            cell.Blocks.Add(block);
        }
        /// <summary>
        /// The element is placed in a Viewbox of its own size, then measured, arranged and laid out
        /// before rendering, so the bitmap reflects its final layout. The Image shows the bitmap at
        /// imageSize with Uniform stretch, so a larger imageSourceSize gives a sharper result. The
        /// element becomes the Viewbox's child, so it must not already have a parent.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            Viewbox viewbox = new Viewbox()
            {
                Width = element.Width,
                Height = element.Height
            };
            viewbox.Child = element;
            // Ensure that the reference layout is up to date
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0.0, 0.0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();
            return new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        /// <summary>
        /// Wraps MovementDisplayInfoProperty. Setting it always triggers a rebuild through the
        /// registered callback.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }
        /// <summary>
        /// A null value still triggers a rebuild, which disposes the layout and then returns early.
        /// </summary>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion
    }
}
