/*
 * Builds a report fragment that draws a route's lanes on a network layout, with each route lane
 * coloured by the selected movement display measure, followed by optional short-lane, legend,
 * footnote and signal coordination sections. CreateDocumentContent is the single rebuild path. It
 * runs when MovementDisplayInfo changes, when the user report template fragment changes while a
 * route is set, and when the route output options event fires while a route is assigned. Each
 * rebuild disposes the previous layout, reads the footnote, legend and summary switches, then adds
 * or removes the named sections in the parent FlowDocument, placing each missing section relative
 * to the ones already present. The layout must exist before the footnotes are filled, because
 * populateLegendFootnotes reads its network.
 */
#region Using directives

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

#endregion Using directives

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    public partial class RouteLaneDisplayFlowDoc : BaseRouteOutputFlowDocument
    {
        public RouteLaneDisplayFlowDoc()
        {
            // Loads the XAML that defines the named sections and cells (sectionContainer,
            // sectionLegend, sectionLegendFootnotes, sectionShortLane, SignalCoordinationReference
            // and the legend cells) that the rest of the class moves in and out of the document.
            InitializeComponent();
        }

        #region Properties: public

        /// <summary>
        /// No default value is given, so WPF uses false for this bool. CreateDocumentContent resets
        /// it to false on every rebuild, and SetLaneColours sets it to true when any coloured lane
        /// has Capacity_adj_flag 2.
        /// </summary>
        public static DependencyProperty showUserSpecifiedCapacityAdjLegendProperty = DependencyProperty.Register("showUserSpecifiedCapacityAdjLegend", typeof(bool), typeof(RouteLaneDisplayFlowDoc), new PropertyMetadata((s, e) => ((RouteLaneDisplayFlowDoc)s).showUserSpecifiedCapacityAdjLegendChanged(e)));
        public bool showUserSpecifiedCapacityAdjLegend
        {
            get => (bool)GetValue(showUserSpecifiedCapacityAdjLegendProperty);
            set => SetValue(showUserSpecifiedCapacityAdjLegendProperty, value);
        }

        private void showUserSpecifiedCapacityAdjLegendChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Moves the options-changed subscription from the old route to the new one. Changing from
        /// route A to route B removes and re-adds the handler, so only one subscription exists.
        /// Setting Route to null leaves none.
        /// </summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
                UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_Route_Output_Changed;

            if (e.NewValue != null)
                UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_Route_Output_Changed;

            base.RoutePropertyChanged(e);
        }

        /// <summary>
        /// The base handler runs first so its state is current before the rebuild. Without a route
        /// there is nothing to draw, so the rebuild is skipped.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            if (Route == null)
                return;

            CreateDocumentContent();
        }

        #endregion Properties: public

        #region Public methods

        /// <summary>
        /// Holds the layout shown by the latest rebuild. It is replaced on each rebuild and read by
        /// populateLegendFootnotes through NetworkLayout.
        /// </summary>
        private AlroVex.SI.Graphics.Layout.Network.NetworkLayout _networkLayout = null;
        public NetworkLayout NetworkLayout => _networkLayout;

        /// <summary>
        /// Exceptions from Dispose are swallowed, and the finally block clears the field either
        /// way. The loop therefore ends after one pass and the next rebuild always starts with no
        /// layout.
        /// </summary>
        private void DisposeNetworkLayout()
        {
            while (_networkLayout != null)
            {
                try
                {
                    _networkLayout.Dispose();
                }
                catch
                {
                }
                finally
                {
                    _networkLayout = null;
                }
            }
        }

        /// <summary>
        /// Any change to the route output options, such as whether the route is shown as part of
        /// the network, triggers a full rebuild.
        /// </summary>
        private void UserSettingsManager_Route_Output_Changed(object sender, EventArgs e) => CreateDocumentContent();

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e) => CreateDocumentContent();

        protected override void CreateDocumentContent()
        {
            // The old layout is released before any early return, so a rebuild with missing inputs
            // still frees it.
            DisposeNetworkLayout();

            // Resets the flag before SetLaneColours runs further down. It ends true only if a lane
            // in this rebuild has a user capacity adjustment.
            showUserSpecifiedCapacityAdjLegend = false;

            // Returns before any section is added or removed when no output or no display type is
            // available.
            if (Output == null || MovementDisplayInfo == null)
                return;

            // Check Show/Hide options

            var showFootnotesDefault = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 305).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
            // A user template fragment, when present, overrides the standard report 305 defaults.
            // Its nullable flags are read with .Value, so they must have values.
            var showFootnotes = UserRepTemplateReportFragment == null ? showFootnotesDefault : UserRepTemplateReportFragment.FootnotesVisible.Value;
            var showLegendDefault = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 305).StandardReportFragmentSettings.FirstOrDefault().LegendVisible;
            var showLegend = UserRepTemplateReportFragment == null ? showLegendDefault : UserRepTemplateReportFragment.LegendVisible.Value;
            var showSummaryDefault = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 305).StandardReportFragmentSettings.FirstOrDefault().SummaryVisible;
            var showSummary = UserRepTemplateReportFragment == null ? showSummaryDefault : UserRepTemplateReportFragment.SummaryVisible.Value;

            // Short Lane

            if (showFootnotes && (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                // The short-lane note goes at the very top of the document. It is shown only for
                // the two queue storage ratio displays, and only when footnotes are on.
                if (sectionContainer.Parent is FlowDocument docShortLane && docShortLane.Blocks.Contains(sectionShortLane) == false)
                    docShortLane.Blocks.InsertBefore(docShortLane.Blocks.FirstBlock, sectionShortLane);

                // Format the "Short Lane" description

                if (Route.Network.IsShortlaneQueueStorageRatioIncl)
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                else
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
            }
            else if (sectionContainer.Parent is FlowDocument docNoShortLane && docNoShortLane.Blocks.Contains(sectionShortLane))
                docNoShortLane.Blocks.Remove(sectionShortLane);

            // Create Network Layout

            NetworkLayoutStyle networkLayoutStyle;
            // The switch has only a default branch, so every display id gets the high-contrast
            // route lane style.
            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                default:
                    networkLayoutStyle = NetworkLayoutStyle.RouteLaneDisplayHighContrast;
                    break;
            }

            // The new layout is stored in the field at once, so the next rebuild or
            // populateLegendFootnotes sees it. Route arrows are turned off here, and the options
            // decide whether the whole network is drawn around the route.
            NetworkLayout networkLayout = _networkLayout = new NetworkLayout(networkLayoutStyle, addArrows: false, addControls: true)
            {
                Route = Route,
                ShowRouteArrows = false,
                ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork,
                Network = Route.Network,
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Left
            };

            // Sites without a NetworkSite get no context menu. Only site layout controls get one;
            // lane link controls are skipped by the type filter.
            foreach (FullNetworkLayoutControl layout in networkLayout.Children.OfType<FullNetworkLayoutControl>())
            {
                void setContextMenu(FullNetworkLayoutControl nsLayout)
                {
                    if (nsLayout.NetworkSite != null)
                        nsLayout.Layout.ContextMenu = new NetworkSiteLayoutContextMenu(nsLayout.NetworkSite);
                }

                setContextMenu(layout);
            }

            // Lane colours are set per site before the lane links are refreshed, so the links
            // redraw against the coloured lanes.
            foreach (FullNetworkLayoutControl layout in networkLayout.Children.OfType<FullNetworkLayoutControl>())
                SetLaneColours(layout.Layout);

            foreach (FullNetworkLayoutLaneLinkControl laneLink in networkLayout.Children.OfType<FullNetworkLayoutLaneLinkControl>())
                laneLink.Refresh();

            // The page is kept at least 50 units wider than the layout. For example, a 600-wide
            // layout sets a NaN minimum to 650 and raises an existing 500 minimum to 650. A NaN
            // layout width leaves an existing minimum unchanged.
            if (double.IsNaN(MinPageWidth))
                MinPageWidth = networkLayout.Width + 50;
            else if (double.IsNaN(networkLayout.Width) == false)
                MinPageWidth = Math.Max(MinPageWidth, networkLayout.Width + 50);

            // Asks for copies at four times the layout size in both directions. A 600 by 400
            // layout gives a 2400 by 1600 copy source and copy size.
            var blockContainer = new BitmappableBlockUIContainer(networkLayout)
            {
                PreferredCopySourceWidth = networkLayout.Width * 4,
                PreferredCopySourceHeight = networkLayout.Height * 4,
                PreferredCopyWidth = networkLayout.Width * 4,
                PreferredCopyHeight = networkLayout.Height * 4
            };

            // Clearing first leaves only the newest layout block in the container across rebuilds.
            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(blockContainer);

            // Create the legend

            if (showLegend)
                CreateLegend();
            else if (sectionContainer.Parent is FlowDocument docNoLegend && docNoLegend.Blocks.Contains(sectionLegend))
                docNoLegend.Blocks.Remove(sectionLegend);

            // Create the legend footnotes

            if (showFootnotes)
            {
                // A missing footnotes section goes after the legend when the legend is in the
                // document, otherwise straight after the layout container.
                if (sectionContainer.Parent is FlowDocument docFootnotes && docFootnotes.Blocks.Contains(sectionLegendFootnotes) == false)
                {
                    if (docFootnotes.Blocks.Contains(sectionLegend))
                        docFootnotes.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else
                        docFootnotes.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                }

                // populateLegendFootnotes can still remove the section again if neither formula
                // line has any text.
                populateLegendFootnotes();
            }
            else if (sectionContainer.Parent is FlowDocument docNoFootnotes && docNoFootnotes.Blocks.Contains(sectionLegendFootnotes))
                docNoFootnotes.Blocks.Remove(sectionLegendFootnotes);

            // Signal Coordination Reference

            if (MovementDisplayInfo.Movementdisplay_id == 32 && showSummary)
            {
                // Shown only for display id 32 with the summary on. The reference goes after the
                // last of footnotes, legend or container that is present, which keeps it below
                // them.
                if (sectionContainer.Parent is FlowDocument docSignalCoord && docSignalCoord.Blocks.Contains(SignalCoordinationReference) == false)
                {
                    if (docSignalCoord.Blocks.Contains(sectionLegendFootnotes))
                        docSignalCoord.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                    else if (docSignalCoord.Blocks.Contains(sectionLegend))
                        docSignalCoord.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                    else
                        docSignalCoord.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                }

                // Fills the SignalCoordinationReference section that was placed just above,
                // passing this document and null.
                AlroVex.SI.Data.MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else if (sectionContainer.Parent is FlowDocument docNoSignalCoord && docNoSignalCoord.Blocks.Contains(SignalCoordinationReference))
                docNoSignalCoord.Blocks.Remove(SignalCoordinationReference);

            // The base rebuild runs last, after all sections are in their final state.
            base.CreateDocumentContent();
        }

        /// <summary>
        /// Sets an override colour on every lane item of a site layout. Only lanes that pass the
        /// route checks take the measure colour; every other lane item is set to white.
        /// </summary>
        private void SetLaneColours(SiteLayout layout)
        {
            // The route's summary option decides the route test. With APPROACHES, a whole leg
            // counts when a route entry at this site starts from the leg's orientation. With
            // LANES, the lane must also serve that entry's destination. Any other option value
            // colours all lanes that have output.
            enumSIRouteOuputOptions summaryOption = (enumSIRouteOuputOptions)Route.RouteSummaryOption;

            foreach (SiteLeg siteLeg in layout.SiteLegs)
            {
                foreach (SiteLane siteLane in siteLeg.LegItems.OfType<SiteLane>())
                {
                    // Non-lane leg items and lanes without output are always painted white. Lanes
                    // are also painted white when they are not on the route, so only route lanes
                    // show a measure colour.
                    if (siteLane.LegItemType != enumSILegItemTypes.LANE || siteLane.LaneOutput == null)
                        siteLane.OverrideColour = Colors.White;
                    else if (summaryOption == enumSIRouteOuputOptions.APPROACHES &&
                             Route.RouteNwSites.Any(rns => rns.NetworkSite.Site == layout.Site &&
                                                           rns.Origin == siteLeg.Orientation) == false)
                        siteLane.OverrideColour = Colors.White;
                    else if (summaryOption == enumSIRouteOuputOptions.LANES &&
                             Route.RouteNwSites.Any(rns => rns.NetworkSite.Site == layout.Site &&
                                                           rns.Origin == siteLane.Parent.Orientation &&
                                                           siteLane.Destinations.Contains(rns.Destination)) == false)
                        siteLane.OverrideColour = Colors.White;
                    else
                    {
                        // Reads the brush by reflection:
                        // MovementDisplayInfo.Property_arrowcolor_vehicle names a property of
                        // Output_lane. That property must exist and return a SolidColorBrush for
                        // the lane's output, or this line throws.
                        SolidColorBrush arrowcolor_brush = (SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(siteLane.LaneOutput);
                        siteLane.OverrideColour = arrowcolor_brush.Color;

                        // One lane with flag value 2 is enough to turn the user capacity
                        // adjustment legend flag on for the whole document.
                        if (siteLane.LaneOutput.Capacity_adj_flag == 2)
                            showUserSpecifiedCapacityAdjLegend = true;
                    }
                }
            }
        }

        #endregion Public methods

        #region GUI: Legend

        /// <summary>
        /// Creates the graph legend
        /// </summary>
        private void CreateLegend()
        {
            // Legend can be hidden by the user
            if (sectionLegend.Parent == null && sectionContainer.Parent is FlowDocument doc && doc.Blocks.Contains(sectionLegend) == false)
                doc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);

            // The arrow colour description depends on both the network's delay-based
            // level-of-service setting and the display id.
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Route.Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // The rating text runs are looked up by name in the XAML scope. A missing name gives
            // null, and setting its Text then throws.
            BindableRun runLegendRatingText_Excellent = (BindableRun)FindName("RunLegendRatingText_Excellent"),
                runLegendRatingText_VeryGood = (BindableRun)FindName("RunLegendRatingText_VeryGood"),
                runLegendRatingText_Good = (BindableRun)FindName("RunLegendRatingText_Good"),
                runLegendRatingText_Fair = (BindableRun)FindName("RunLegendRatingText_Fair"),
                runLegendRatingText_Poor = (BindableRun)FindName("RunLegendRatingText_Poor"),
                runLegendRatingText_VeryPoor = (BindableRun)FindName("RunLegendRatingText_VeryPoor"),
                runLegendRatingText_ContinuousMov = (BindableRun)FindName("RunLegendRatingText_ContinuousMov");

            // Add the new row to the notes/legend table
            if (MovementDisplayInfo.Movementdisplay_id == 27 || MovementDisplayInfo.Movementdisplay_id == 28)
            {
                // Displays 27 and 28 use four lane blockage capacity reduction classes in the
                // first four cells. The very poor and continuous cells are not touched in this
                // branch, so they keep whatever they already held.
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");
                runLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.NONE);
                runLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.LOW);
                runLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.HIGH);
                runLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VERY_HIGH);

                // Display 28 adds a fifth class in the Poor cell for user-specified capacity
                // adjustments.
                if (MovementDisplayInfo.Movementdisplay_id == 28)
                {
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    runLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                }
            }
            else
            {
                // All other displays fill the six standard rating cells, from Excellent to
                // VeryPoor, each with its class brush and rating text.
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
                runLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.EXCELLENT);
                runLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VERY_GOOD);
                runLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.GOOD);
                runLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.FAIR);
                runLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.POOR);
                runLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VERY_POOR);

                // Display 3 empties the continuous movement cell and its text. Display 32 shows an
                // NA class there. Other ids leave the cell as it was.
                if (MovementDisplayInfo.Movementdisplay_id == 3)
                {
                    cellLegendContinuous.Blocks.Clear();
                    runLegendRatingText_ContinuousMov.Text = "";
                }
                else if (MovementDisplayInfo.Movementdisplay_id == 32)
                {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    runLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA);
                }
            }
        }

        /// <summary>
        /// Rebuilds the footnote paragraph from the delay and queue formula lines for the current
        /// network and display. It also keeps the footnotes section in the document only when at
        /// least one non-empty line results.
        /// </summary>
        private void populateLegendFootnotes()
        {
            // Reset
            paragLegendComment.Inlines.Clear();

            // Each formula text is added with AppendLine, so every piece ends in a line break.
            // These breaks are what the split below relies on.
            StringBuilder
                sbCSV = new StringBuilder();

            enumSIResourcesMovementDisplays movementDisplayEnum = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            bool footnoteTextNeedsAdded = false;

            // Uses NetworkLayout.Network, so this must run after CreateDocumentContent has built
            // the layout.
            sbCSV.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(NetworkLayout.Network, movementDisplayEnum));
            sbCSV.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(NetworkLayout.Network, movementDisplayEnum));

            // Inserts the section after the legend if present, otherwise after the layout
            // container, the same order used in CreateDocumentContent.
            if (sbCSV.Length > 0)
            {
                if (sectionContainer.Parent is FlowDocument doc && doc.Blocks.Contains(sectionLegendFootnotes) == false)
                {
                    if (doc.Blocks.Contains(sectionLegend))
                        doc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else
                        doc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                }
            }
            else
            {
                // With no text at all, the section is removed and the paragraph stays empty.
                if (sectionContainer.Parent is FlowDocument doc && doc.Blocks.Contains(sectionLegendFootnotes))
                    doc.Blocks.Remove(sectionLegendFootnotes);

                return;
            }

            // The text is split on '\n' only, so each line keeps its trailing '\r'. For example,
            // "A\r\n\r\nB\r\n" trims to "A\r\n\r\nB" and splits into "A\r", "\r" and "B".
            string[] footNoteStrngs = sbCSV.ToString().Trim().Split('\n');

            foreach (string s in footNoteStrngs)
            {
                // Strips any remaining line-break characters. The example becomes "A", "" and "B";
                // the empty piece is skipped, leaving runs A and B.
                string footNoteText = s.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (!string.IsNullOrEmpty(footNoteText))
                {
                    // A LineBreak goes only between runs, never before the first, so two lines
                    // give Run, LineBreak, Run.
                    if (paragLegendComment.Inlines.Count > 0)
                        paragLegendComment.Inlines.Add(new LineBreak());

                    paragLegendComment.Inlines.Add(new Run(footNoteText));
                    footnoteTextNeedsAdded = true;
                }
            }

            // Panel can be hidden by the user
            if (footnoteTextNeedsAdded == false && sectionContainer.Parent is FlowDocument doc2 && doc2.Blocks.Contains(sectionLegendFootnotes))
                doc2.Blocks.Remove(sectionLegendFootnotes);

            // FindResource throws if the table font size resource is missing, unlike the
            // TryFindResource calls elsewhere.
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");
        }

        /// <summary>
        /// A missing brush key gives a null Fill, because TryFindResource returns null and the as
        /// cast keeps it. The rectangle's size comes from its style.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            // Clear the cell
            cell.Blocks.Clear();

            // The rectangle is a new element each call, so it has no parent when the Border adopts
            // it below.
            Rectangle image = new Rectangle()
            {
                Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style,
                Fill = TryFindResource(brushResKey) as Brush
            };

            PopulateLegendCell(cell, image);
        }

        /// <summary>
        /// Wraps the element in a Border one unit larger on each side, turns it into a bitmap image
        /// and puts it centred in a single paragraph in the cell. Any previous cell content is
        /// dropped.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // Clear the cell
            cell.Blocks.Clear();

            // For example, a 16 by 10 element gives an 18 by 12 border, shown at 18 by 12 and
            // rendered at 36 by 24 for sharper output.
            var imageContainer = new Border()
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            // Create a Paragraph that will host the inline UI container
            var paragraph = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(imageContainer, new Size(imageContainer.Width, imageContainer.Height), new Size(imageContainer.Width * 2, imageContainer.Height * 2)))
            {
                // Centres the image on the text baseline, and caps the preferred copy size at the
                // border size rather than the doubled bitmap size.
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = imageContainer.Width,
                PreferredCopyMaxHeight = imageContainer.Height
            })
            {
                // Centres the legend swatch horizontally in its cell.
                TextAlignment = TextAlignment.Center
            };
            // Adds an empty run after the image inline in the same paragraph.
            paragraph.Inlines.Add(new Run(""));

            // Populate the cell
            cell.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Generate a System.Windows.Controls.Image from a FrameworkElement
        /// </summary>
        /// <param name="element">The element to convert to an image</param>
        /// <param name="imageSize">The dimensions of the image</param>
        /// <param name="imageSourceSize">The dimensions of the rendered bitmap</param>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            // The Viewbox becomes the element's parent, so the element must not already have one.
            var viewbox = new Viewbox
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };

            // The element is never added to the live tree. Measuring and arranging it here gives
            // it a laid-out size, which rendering to a bitmap needs to produce anything visible.
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            // The bitmap is rendered from the element at imageSourceSize and then shown at
            // imageSize. Uniform stretch scales it down without distortion when the two sizes
            // differ.
            Image image = new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = UI.Classes.GDIFrameworkElementExtensions.GetRenderTargetBitmap(element, imageSourceSize)
            };

            return image;
        }

        #endregion GUI: Legend

        #region Movement Display type

        /// <summary>
        /// Every change of the display type, including to null, runs a full rebuild. A null value
        /// makes that rebuild dispose the layout and return early.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(RouteLaneDisplayFlowDoc), new PropertyMetadata((s, e) => ((RouteLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e)));
        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }

        /// <summary>
        /// Rebuilds without checking Route. CreateDocumentContent only returns early for missing
        /// Output or display info, so Route is expected to be set once those are available.
        /// </summary>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e) => CreateDocumentContent();

        #endregion Movement Display type
    }
}
