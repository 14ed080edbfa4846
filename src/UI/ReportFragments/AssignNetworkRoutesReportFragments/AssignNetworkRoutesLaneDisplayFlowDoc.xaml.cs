/*
 * Builds a flow-document report that draws the network's included routes as a site layout with
 * coloured lanes, followed by optional blocks for a short-lane note, a colour legend, legend
 * footnotes and a signal coordination reference. Changes to the assign scheme's route-output
 * settings, the user report template fragment or the movement display info call
 * CreateDocumentContent. That method disposes the previous NetworkLayout, builds a new one,
 * colours its lanes and refreshes its links, then places it in sectionContainer. On each rebuild
 * the optional blocks are inserted into or removed from the parent FlowDocument, following
 * template or standard settings, and they keep a fixed order after the container. Legend cells
 * hold bitmaps rendered from rectangles filled with brush resources chosen by the movement display
 * id.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkRoutesReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkRoutesLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkRoutesLaneDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Layout built by the latest CreateDocumentContent call; it is disposed and replaced on
        /// each rebuild and stays null when a rebuild returns early for missing inputs.
        /// </summary>
        private NetworkLayout _networkLayout = null;
        /// <summary>
        /// N9 footnote row added to tablerowgroupFootNote by CreateLegend, kept so the next rebuild
        /// can remove it before deciding whether to add it again.
        /// </summary>
        private TableRow _n9FootnoteRow = null;

        public AssignNetworkRoutesLaneDisplayFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Moves the subscription to the static route-output change event along with the scheme;
        /// unsubscribing for the old value before subscribing for the new one leaves one handler
        /// after a swap, so one settings change causes one rebuild. While subscribed, the static
        /// event holds a reference to this document.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_NetworkRoute_Output_Changed;
            }

            if (e.NewValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_NetworkRoute_Output_Changed;
            }

            base.AssignSchemePropertyChanged(e);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The rebuild re-reads the template fragment's footnote and legend flags, which
            // override the standard report settings whenever a fragment is present.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        /// <summary>
        /// The layout reads route output options such as ShowRouteAsPartOfNetwork only when it is
        /// constructed, so any change here rebuilds the whole document.
        /// </summary>
        private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// Null until the first successful rebuild and again after any rebuild that returns early.
        /// </summary>
        public NetworkLayout NetworkLayout { get { return _networkLayout; } }

        /// <summary>
        /// Any exception from Dispose is swallowed and the field is cleared in finally, so a
        /// failing dispose never blocks the rebuild that follows.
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

        protected override void CreateDocumentContent()
        {
            // Disposing first means each rebuild starts with no layout; if the guard below
            // returns, NetworkLayout stays null while the blocks already in sectionContainer are
            // left as they were.
            DisposeNetworkLayout();

            // All three inputs are needed: AssignScheme is handed to the layout, and
            // MovementDisplayInfo picks lane colours, notes and legend entries.
            if (Output == null || AssignScheme == null || MovementDisplayInfo == null)
            {
                return;
            }

            #region Report settings

            // Standard settings for report 204 come from its first fragment setting entry; they
            // apply only when no user template fragment is attached.
            var standardFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 204).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
            var templateFootnotesVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.FootnotesVisible.Value;
            var standardLegendVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 204).StandardReportFragmentSettings.FirstOrDefault().LegendVisible;
            var templateLegendVisible = UserRepTemplateReportFragment != null && UserRepTemplateReportFragment.LegendVisible.Value;

            // A template fragment, when present, decides both flags outright; for example standard
            // footnotes on but template footnotes off gives footnotesVisible false.
            var footnotesVisible = UserRepTemplateReportFragment != null ? templateFootnotesVisible : standardFootnotesVisible;
            var legendVisible = UserRepTemplateReportFragment != null ? templateLegendVisible : standardLegendVisible;

            #endregion

            #region Short lane note

            // Either queue storage ratio display, plain or percent, qualifies for the short-lane
            // note.
            var isQueueStorageRatio = MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent";

            // The optional blocks are siblings of sectionContainer in its parent FlowDocument, so
            // they are managed only when the container is already attached there.
            if (sectionContainer.Parent != null)
            {
                var flowDoc = (FlowDocument)sectionContainer.Parent;

                if (footnotesVisible && isQueueStorageRatio)
                {
                    if (flowDoc != null && !flowDoc.Blocks.Contains(LaneDisplayNoteSection))
                    {
                        // The note goes before the document's first block, ahead of the layout,
                        // and the Contains check keeps it from being inserted twice across
                        // rebuilds.
                        flowDoc.Blocks.InsertBefore(flowDoc.Blocks.FirstBlock, LaneDisplayNoteSection);
                    }

                    // The note text follows the network-wide flag for whether short lanes count in
                    // the approach queue storage ratio.
                    shortLaneIncluded.Text = Network.IsShortlaneQueueStorageRatioIncl
                        ? TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string
                        : TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
                }
                else if (flowDoc != null && flowDoc.Blocks.Contains(LaneDisplayNoteSection))
                {
                    // Removed when footnotes are hidden or another display is chosen, so switching
                    // displays does not leave a stale note behind.
                    flowDoc.Blocks.Remove(LaneDisplayNoteSection);
                }
            }

            #endregion

            #region Create layout

            // Only routes marked for the multi-route summary are drawn; this deferred query is
            // materialised once into Routes below.
            var displayRoutes = Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary);

            // The layout uses the background-including movement display style and draws routes
            // without arrows; ShowRouteAsPartOfNetwork is read from user options at this point.
            _networkLayout = new NetworkLayout(NetworkLayoutStyle.MovementDisplay_BackgroundIncl, false, true, false)
            {
                Routes = displayRoutes.ToList(),
                ShowRouteArrows = false,
                Network = Network,
                ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork,
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Left,
                AssignScheme = AssignScheme
            };

            // Each site control tied to a network site gets its own context menu; controls without
            // a network site keep their default.
            foreach (var child in NetworkLayout.Children)
            {
                var layoutControl = child as FullNetworkLayoutControl;

                if (layoutControl != null)
                {
                    var siteLayout = layoutControl.Layout;
                    var networkSite = layoutControl.NetworkSite;

                    if (networkSite != null)
                    {
                        siteLayout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
                    }
                }
            }

            //loop through the site legs to set fill colors of the lanes based on the los of NetworkSites
            if (NetworkLayout != null)
            {
                // A site layout at exactly 0.5 opacity gets every lane white; every other site
                // layout is coloured from lane output.
                foreach (FullNetworkLayoutControl layout in NetworkLayout.Children.OfType<FullNetworkLayoutControl>())
                {
                    if (layout.Layout.Opacity == 0.5)
                    {
                        SetLaneColoursConnectingNetworkSites(layout.Layout);
                    }
                    else
                    {
                        SetLaneColours(layout.Layout);
                    }
                }
            }

            //redrawing the links based on the new color
            var links = NetworkLayout.Children.OfType<FullNetworkLayoutLaneLinkControl>();

            // Runs only after every site layout above is coloured, since a link joining two sites
            // would otherwise redraw against lanes not yet updated.
            foreach (var link in links)
            {
                link.Refresh();
            }

            // The page is widened to fit the layout plus a 50 unit margin and never shrunk: a 700
            // wide layout sets 750 when unset, while an existing 800 stays 800 because Math.Max
            // keeps the larger.
            if (double.IsNaN(MinPageWidth))
            {
                MinPageWidth = _networkLayout.Width + 50;
            }
            else if (!double.IsNaN(_networkLayout.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
            }

            // The container's preferred copy sizes are four times the layout size; a 300 by 200
            // layout gives 1200 by 800.
            var layoutContainer = new BitmappableBlockUIContainer(_networkLayout)
            {
                PreferredCopySourceWidth = _networkLayout.Width * 4,
                PreferredCopySourceHeight = _networkLayout.Height * 4,
                PreferredCopyWidth = _networkLayout.Width * 4,
                PreferredCopyHeight = _networkLayout.Height * 4
            };

            // Clearing first leaves only the new layout in the container, so repeated rebuilds
            // never stack layouts.
            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(layoutContainer);

            #endregion

            #region Legend

            // The optional sections keep the order container, legend, footnotes, signal
            // coordination reference; each is inserted after the nearest preceding section that is
            // present.
            if (legendVisible)
            {
                if (sectionContainer.Parent != null)
                {
                    var flowDoc = (FlowDocument)sectionContainer.Parent;

                    if (flowDoc != null && !flowDoc.Blocks.Contains(sectionLegend))
                    {
                        // Inserted straight after the layout container, ahead of any footnotes
                        // already present.
                        flowDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
                    }
                }

                // Legend cells are refilled on every rebuild, whether the legend section was just
                // inserted or was already there.
                CreateLegend();
            }
            else if (sectionContainer.Parent != null)
            {
                var flowDoc = (FlowDocument)sectionContainer.Parent;

                if (flowDoc != null && flowDoc.Blocks.Contains(sectionLegend))
                {
                    flowDoc.Blocks.Remove(sectionLegend);
                }
            }

            #endregion

            #region Legend footnotes

            if (footnotesVisible)
            {
                if (sectionContainer.Parent != null)
                {
                    var flowDoc = (FlowDocument)sectionContainer.Parent;

                    if (flowDoc != null && !flowDoc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        // Placed after the legend when it is shown, otherwise directly after the
                        // layout container.
                        if (flowDoc.Blocks.Contains(sectionLegend))
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                        }
                        else
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                        }
                    }
                }

                // populateLegendFootnotes may remove this section again if no footnote text
                // results.
                populateLegendFootnotes();
            }
            else if (sectionContainer.Parent != null)
            {
                var flowDoc = (FlowDocument)sectionContainer.Parent;

                if (flowDoc != null && flowDoc.Blocks.Contains(sectionLegendFootnotes))
                {
                    flowDoc.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            #endregion

            #region Signal coordination reference

            // The reference needs both display id 32 and a visible legend, so hiding the legend
            // also removes it.
            var displaySignalCoordinationReference = MovementDisplayInfo.Movementdisplay_id == 32 && legendVisible;

            if (displaySignalCoordinationReference)
            {
                if (sectionContainer.Parent != null)
                {
                    var flowDoc = (FlowDocument)sectionContainer.Parent;

                    if (flowDoc != null && !flowDoc.Blocks.Contains(SignalCoordinationReference))
                    {
                        // Falls back through footnotes, then legend, then the container, which
                        // keeps the reference last among the optional sections.
                        if (flowDoc.Blocks.Contains(sectionLegendFootnotes))
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                        }
                        else if (flowDoc.Blocks.Contains(sectionLegend))
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                        }
                        else
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                        }
                    }
                }

                // Fills the reference content through the shared helper, passing this document.
                MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else if (sectionContainer.Parent != null)
            {
                var flowDoc = (FlowDocument)sectionContainer.Parent;

                if (flowDoc != null && flowDoc.Blocks.Contains(SignalCoordinationReference))
                {
                    flowDoc.Blocks.Remove(SignalCoordinationReference);
                }
            }

            #endregion

            // The base implementation runs last, once the layout and every optional section are in
            // place.
            base.CreateDocumentContent();
        }

        /// <summary>
        /// Every lane item on every leg is set white, whatever its type or output.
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

        private void SetLaneColours(SiteLayout layout)
        {
            // Read once per site layout and compared for each lane below.
            var multiRoutesSummaryOption = (enumSIMultiRouteSummaryOptions)Network.MultiRoutesSummaryOption;

            foreach (var siteLeg in layout.SiteLegs)
            {
                foreach (var lane in siteLeg.LegItems.OfType<SiteLane>())
                {
                    // Only vehicle lanes that have output can receive a colour.
                    if (lane.LegItemType == enumSILegItemTypes.Lane && lane.LaneOutput != null)
                    {
                        // Unless only the maximum flow route is shown, every such lane is
                        // coloured. In that mode a lane is coloured only when an included route
                        // has a site entry for this layout's site whose origin equals this leg's
                        // orientation; lanes on other legs stay white.
                        if (multiRoutesSummaryOption != enumSIMultiRouteSummaryOptions.ShowOnlyMaximumFlowRoute || Network.Routes.Where(r => r.IsIncludedInMultiRoutesSummary).Any(r => r.RouteNwSites.Any(rns => rns.NetworkSite.Site == layout.Site && rns.Origin == siteLeg.Orientation)))
                        {
                            // The Output_lane property named by the display's vehicle arrow colour
                            // field is read by reflection and must hold a SolidColorBrush; its
                            // Color becomes the lane override.
                            lane.OverrideColour = ((SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(lane.LaneOutput)).Color;
                        }
                        else
                        {
                            lane.OverrideColour = Colors.White;
                        }
                    }
                    else
                    {
                        // Non-vehicular lanes and lanes without output always stay white.
                        lane.OverrideColour = Colors.White;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds paragLegendComment from the delay model message for the current display, one
        /// Run per non-empty line, and removes the footnote section if nothing was printed.
        /// </summary>
        private void populateLegendFootnotes()
        {
            var RunpMovDisplayGlosalFootnote = FindName("paragLegendComment") as Paragraph;

            // Cleared first so each rebuild replaces, rather than appends to, earlier footnotes.
            RunpMovDisplayGlosalFootnote.Inlines.Clear();

            var footnotes = new StringBuilder();

            var mdDisplayType = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;
            var uniqueLaneSettings = "";
            // AppendLine adds a newline after the helper's message, which the split below treats
            // as a line end.
            footnotes.AppendLine(MovementDisplayHelper.GetMovementDisplayDelayModelMessage(Network, false, mdDisplayType));

            if (footnotes.Length > 0)
            {
                if (sectionContainer.Parent != null)
                {
                    var flowDoc = (FlowDocument)sectionContainer.Parent;

                    // Repeats the placement rule from CreateDocumentContent, so the section is in
                    // the document before lines are added.
                    if (flowDoc != null && !flowDoc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        if (flowDoc.Blocks.Contains(sectionLegend))
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                        }
                        else
                        {
                            flowDoc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                        }
                    }
                }

                var printfootnote = false;

                // Example: a message "A\r\nB" becomes "A\r\nB\r\n", is trimmed to "A\r\nB", split
                // on '\n' into "A\r" and "B", and stripped of carriage returns, giving Run A,
                // LineBreak, Run B.
                foreach (string footnote in footnotes.ToString().Trim().Split('\n'))
                {
                    var f = footnote.Replace(Environment.NewLine, "").Replace("\r", "").Replace("\n", "");

                    if (!string.IsNullOrEmpty(f))
                    {
                        // A LineBreak goes before every line but the first, so lines are separated
                        // without a leading break.
                        if (RunpMovDisplayGlosalFootnote.Inlines.Count > 0 || uniqueLaneSettings.Length > 0)
                        {
                            RunpMovDisplayGlosalFootnote.Inlines.Add(new LineBreak());
                        }

                        RunpMovDisplayGlosalFootnote.Inlines.Add(new Run(f));
                        printfootnote = true;
                    }
                }

                if (sectionContainer.Parent != null)
                {
                    var flowDoc = (FlowDocument)sectionContainer.Parent;

                    // If every line was blank, the section is removed so no empty footnote block
                    // is shown.
                    if (flowDoc != null && flowDoc.Blocks.Contains(sectionLegendFootnotes) && !printfootnote)
                    {
                        flowDoc.Blocks.Remove(sectionLegendFootnotes);
                    }
                }
            }
            else
            {
                if (sectionContainer.Parent != null)
                {
                    var flowDoc = (FlowDocument)sectionContainer.Parent;

                    if (flowDoc != null && flowDoc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        flowDoc.Blocks.Remove(sectionLegendFootnotes);
                    }
                }

                return;
            }

            // Applied only once the footnote lines are built.
            RunpMovDisplayGlosalFootnote.FontSize = (double)FindResource("outputReportFontSizeTableContent");

        }

        /// <summary>
        /// Create the legend for the MovementDisplay graphic
        /// </summary>
        private void CreateLegend()
        {
            // The description depends on whether the network's LOS method is delay based as well
            // as on the display id.
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            //Load the legend cells with the colour rectancles for the associated Movement Display type
            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                // Ids 27 and 28 fill four cells with the capacity reduction classes None, Low,
                // High and VeryHigh; 28 adds a fifth cell for user capacity adjustment.
                case 27:
                case 28:
                    {
                        PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                        PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                        PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                        PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                        RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                        RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                        RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                        RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                        if (MovementDisplayInfo.Movementdisplay_id == 28)
                        {
                            PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                            RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                        }

                        break;
                    }
                // For ids 24 to 26 this method sets only the continuous cell and the N9 footnote
                // row, and only when some site's output has a lane with
                // Queue_maxback_percentile_flag equal to 1.
                case 24:
                case 25:
                case 26:
                    {
                        // Removing the earlier row first also means a network that no longer has
                        // flagged lanes loses the footnote.
                        if (_n9FootnoteRow != null)
                        {
                            tablerowgroupFootNote.Rows.Remove(_n9FootnoteRow);
                            _n9FootnoteRow = null;
                        }

                        foreach (var networkSite in Network.NetworkSites)
                        {
                            // Sites without an outputset in this scheme are skipped.
                            var networkSiteOutputset = AssignScheme.GetNetworkSiteOutputset(networkSite);

                            if (networkSiteOutputset != null && networkSiteOutputset.Output_legs.Any(leg =>
                                leg.Output_lanes.Any(lane => lane.Queue_maxback_percentile_flag == 1)))
                            {
                                PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_Other");

                                RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.CapacityAdjustment);

                                var footnoteRow = new TableRow();

                                footnoteRow.Cells.Add(createFootNoteNumCell("N9"));

                                var footnoteRowParagraph = new System.Windows.Documents.Paragraph(new System.Windows.Documents.Run(TryFindResource("reportLaneSummaryFootnote_N9") as string))
                                {
                                    TextAlignment = TextAlignment.Left
                                };
                                footnoteRowParagraph.Foreground = TryFindResource("outputReportBrushTextFootNoteForeground") as Brush;

                                footnoteRow.Cells.Add(new TableCell(footnoteRowParagraph));
                                // The row added on an earlier rebuild is removed above, so the
                                // N9 row appears only once.
                                tablerowgroupFootNote.Rows.Add(footnoteRow);
                                _n9FootnoteRow = footnoteRow;

                                // The first flagged site is enough; this break ends the search so
                                // the cell and row are set once.
                                break;
                            }
                        }

                        break;
                    }
                // Any other id gets the six rating classes from Excellent to VeryPoor, and id 32
                // also fills the continuous cell with the NA class.
                default:
                    {
                        PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                        PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                        PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                        PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                        PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                        PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

                        RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
                        RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
                        RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
                        RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
                        RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
                        RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

                        if (MovementDisplayInfo.Movementdisplay_id == 32)
                        {
                            PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");

                            RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA);
                        }

                        break;
                    }
            }
        }

        /// <summary>
        /// Create a legend colour rectancle based on the specified colour, and then populate the specified table cell with the rectangle
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();
            // The rectangle's size comes from the legend rectangle style; PopulateLegendCell reads
            // its Width and Height, so the style has to set them.
            var rectangle = new Rectangle
            {
                Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style,
                Fill = TryFindResource(brushResKey) as Brush
            };

            PopulateLegendCell(cell, rectangle);
        }

        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();

            // The border is 2 larger each way to hold 1 unit of padding on both sides; a 20 by 10
            // rectangle gives a 22 by 12 border.
            var border = new Border
            {
                Width = element.Width + 2,
                Height = element.Height + 2,
                Padding = new Thickness(1),
                Background = Brushes.Transparent,
                Child = element
            };

            // The image shows at the border size but is rendered from a source twice as large, 44
            // by 24 in that example, and its copy is capped at the border size.
            var paragraph = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width*2, border.Height*2)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height
            })
            {
                TextAlignment = TextAlignment.Center
            };


            paragraph.Inlines.Add(new Run(""));

            cell.Blocks.Add(paragraph);
        }

        /// <summary>
        /// Wraps the element in a Viewbox of its own size and forces measure, arrange and a layout
        /// update so the element has a size and position before GetRenderTargetBitmap renders it at
        /// imageSourceSize; Stretch.Uniform then fits that bitmap into imageSize.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            var viewbox = new Viewbox
            {
                Width = element.Width,
                Height = element.Height,
                Child = element
            };
            
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            var image = new Image
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };

            return image;
        }

        /// <summary>
        /// Movement Display info
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        /// <summary>
        /// The change callback forwards to the instance, so each new value triggers a rebuild.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty =
            DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(AssignNetworkRoutesLaneDisplayFlowDoc),
            new PropertyMetadata((s, e) => ((AssignNetworkRoutesLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e)));

        /// <summary>
        /// Any change of display, including to null, rebuilds; with a null value the rebuild stops
        /// after disposing the layout.
        /// </summary>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }
    }
}
