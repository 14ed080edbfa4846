/*
 * Builds a report fragment that shows a network diagram, with lanes coloured or annotated by the
 * chosen movement display, plus optional notes, a legend and footnotes. Every rebuild goes through
 * CreateDocumentContent, whether it starts from the MovementDisplayInfo property, the report
 * template or the settings handler. Each rebuild disposes the previous layout, decides which
 * optional sections to show, builds a new NetworkLayout, colours lanes or draws lane-change
 * arrows, and then fills the legend and footnotes. SetLaneColours runs before CreateLegend because
 * it sets the flag that the legend reads for display 3. Each optional section is inserted next to
 * a chosen neighbour, so new sections appear in the order CCG note, short-lane note, diagram,
 * legend, footnotes, then signal coordination reference.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkReportFragments
{
    public partial class AssignNetworkLaneDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        public AssignNetworkLaneDisplayFlowDoc() { InitializeComponent(); }

        #region Property management

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        /// <summary>
        /// A template change rebuilds the whole document, because the legend, summary and footnote
        /// visibility flags are read from the template fragment during the rebuild.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        #endregion

        #region Display management

        /// <summary>
        /// Read-only view of the layout made by the latest rebuild; populateLegendFootnotes reads
        /// its Network, so that method only works after a layout has been built.
        /// </summary>
        public NetworkLayout NetworkLayout { get { return _networkLayout; } }

        private NetworkLayout _networkLayout;

        /// <summary>
        /// Setting this does not trigger a rebuild; the new site is used by the next
        /// CreateDocumentContent, both for the CCG note check and as the layout's selected site.
        /// </summary>
        public NetworkSite SelectedNetworkSite
        {
            get { return _selectedNetworkSite; }
            set { _selectedNetworkSite = value; }
        }

        private NetworkSite _selectedNetworkSite;

        /// <summary>
        /// The finally block clears the field even if Dispose throws, and the exception is
        /// swallowed, so the loop ends after one pass and the field is always null on return.
        /// </summary>
        private void DisposeNetworkLayout()
        {
            while (_networkLayout != null)
            {
                try
                {
                    _networkLayout.Dispose();
                }
                catch { }
                finally { _networkLayout = null; }
            }
        }

        /// <summary>
        /// These two flags are filled by SetLaneColours during a rebuild and reset at the start of
        /// each one; _rowN9 remembers the N9 footnote row so a later rebuild can remove it.
        /// </summary>
        private bool bShowUserSpecifiedCapacityAdjLegend;
        private bool bHasLOS_TWSC_MajorRoad;
        private TableRow _rowN9;

        /// <summary>
        /// Rebuilds so that changed legend, summary and footnote settings take effect.
        /// </summary>
        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // The old layout is disposed and the flags are cleared before the null checks, so a
            // rebuild with no scheme, no network output or no display info leaves no stale layout
            // behind.
            DisposeNetworkLayout();
            bShowUserSpecifiedCapacityAdjLegend = false;
            bHasLOS_TWSC_MajorRoad = false;

            if (AssignScheme == null || !AssignScheme.HasNetworkOutput || MovementDisplayInfo == null)
                return;

            var network = AssignScheme.Network;
            // The sections are blocks of a FlowDocument found through the diagram container's
            // parent; when it has no FlowDocument parent, every insert and remove below is skipped
            // but the diagram is still built.
            var flowDocument = sectionContainer.Parent as FlowDocument;

            #region Create UI for CCG note

            var hasSitesFromCCG = false;
            if (SelectedNetworkSite != null)
            {
                // hasSitesFromCCG becomes true when any site in the selected site's network shares
                // that site's CCG id; a null id on either side never matches.
                var sitesFromCCG = from ns in SelectedNetworkSite.Network.NetworkSites
                                   where ns.NetworkCCG_id != null && ns.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id
                                   select ns;
                hasSitesFromCCG = sitesFromCCG.Any();
            }

            // Default visibility flags come from the first fragment settings of the standard
            // report entry with ReportID 204; a template fragment, when present, overrides all
            // three.
            var standardReportFragmentSettings = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 204).StandardReportFragmentSettings.FirstOrDefault();
            var bShowLegend = standardReportFragmentSettings.LegendVisible;
            var bShowSummary = standardReportFragmentSettings.SummaryVisible;
            var bShowFootNotes = standardReportFragmentSettings.FootnotesVisible;

            if (UserRepTemplateReportFragment != null)
            {
                bShowFootNotes = UserRepTemplateReportFragment.FootnotesVisible.Value;
                bShowLegend = UserRepTemplateReportFragment.LegendVisible.Value;
                bShowSummary = UserRepTemplateReportFragment.SummaryVisible.Value;
            }

            // The CCG note is shown only when footnotes are on. It goes at the very top of the
            // document, and the short-lane note below is positioned relative to it.
            if (hasSitesFromCCG && bShowFootNotes)
            {
                if (flowDocument != null && !flowDocument.Blocks.Contains(sectionCCGInfo))
                    flowDocument.Blocks.InsertBefore(flowDocument.Blocks.FirstBlock, sectionCCGInfo);

                CCGMessage.Text = TryFindResource("noteSitesInCCGDisplayed") as string;
            }
            else
            {
                if (flowDocument != null && flowDocument.Blocks.Contains(sectionCCGInfo))
                    flowDocument.Blocks.Remove(sectionCCGInfo);
            }

            #endregion

            // The short-lane note applies only to the two queue storage ratio displays, identified
            // by their resource names, and only when footnotes are visible.
            if (bShowFootNotes &&
                (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" ||
                 MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                // The short-lane note is inserted after the CCG note when that section is present,
                // and otherwise just before the diagram.
                if (flowDocument != null && !flowDocument.Blocks.Contains(sectionShortLane))
                {
                    if (flowDocument.Blocks.Contains(sectionCCGInfo))
                        flowDocument.Blocks.InsertAfter(FindName("sectionCCGInfo") as Block, sectionShortLane);
                    else
                        flowDocument.Blocks.InsertBefore(sectionContainer, sectionShortLane);
                }

                // The comparison with true treats a null setting the same as false, which selects
                // the "not included" wording.
                if (Network.IsShortlaneQueueStorageRatioIncl == true)
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as string;
                else
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as string;
            }
            else if (flowDocument != null)
            {
                if (flowDocument.Blocks.Contains(sectionShortLane))
                    flowDocument.Blocks.Remove(sectionShortLane);

                if (flowDocument.Blocks.Contains(sectionCCGInfo))
                    CCGMessage.Text = (TryFindResource("noteSitesInCCGDisplayed") as string) + "\n";
            }

            // The layout's styling and selected site are set first; site layout children are then
            // iterated only after Network and AssignScheme have been assigned.
            _networkLayout = new NetworkLayout(NetworkLayoutStyle.LceDisplay, false, true, false);
            _networkLayout.Background = Brushes.Transparent;
            _networkLayout.HorizontalAlignment = HorizontalAlignment.Left;
            _networkLayout.SelectedNetworkSite = SelectedNetworkSite;

            _networkLayout.Network = network;

            _networkLayout.AssignScheme = AssignScheme;

            // Every full site layout that has a site gets a context menu for that site; children
            // of other types, or with no site, are left alone.
            foreach (var networkSiteLayout in _networkLayout.Children)
            {
                var fullNetworkSiteLayout = networkSiteLayout as FullNetworkLayoutControl;
                if (fullNetworkSiteLayout == null)
                    continue;
                var layout = fullNetworkSiteLayout.Layout;
                var networkSite = fullNetworkSiteLayout.NetworkSite;
                if (networkSite != null)
                    layout.ContextMenu = new NetworkSiteLayoutContextMenu(networkSite);
            }

            // Vehicle colouring is used when the display names an output property. Otherwise, only
            // display 31 draws lane-change arrows, and every other display leaves lanes as the
            // layout drew them.
            foreach (var fullNetworkSiteLayout in _networkLayout.Children.OfType<FullNetworkLayoutControl>())
            {
                if (MovementDisplayInfo.Property_arrowcolor_vehicle != null)
                    SetLaneColours(fullNetworkSiteLayout.Layout);
                else if (MovementDisplayInfo.Movementdisplay_id == 31)
                    AddLaneChanges(fullNetworkSiteLayout.Layout);
            }

            // Lane link controls are refreshed after the colouring loop has run over every site
            // layout.
            foreach (var link in _networkLayout.Children.OfType<FullNetworkLayoutLaneLinkControl>())
                link.Refresh();

            // The page is kept at least 50 wider than the diagram. For example, a 600-wide layout
            // sets an unset MinPageWidth to 650, while an existing 700 stays at max(700, 650) =
            // 700. A NaN layout width leaves an existing value unchanged.
            if (double.IsNaN(this.MinPageWidth))
            {
                MinPageWidth = this._networkLayout.Width + 50;
            }
            else if (!double.IsNaN(_networkLayout.Width))
            {
                MinPageWidth = Math.Max(this.MinPageWidth, this._networkLayout.Width + 50);
            }

            // The bitmap copy sizes are four times the layout size, so a 600 by 400 layout is
            // copied at 2400 by 1600.
            var bciNetworkLayout = new BitmappableBlockUIContainer(_networkLayout)
            {
                PreferredCopySourceWidth = _networkLayout.Width * 4,
                PreferredCopySourceHeight = _networkLayout.Height * 4,
                PreferredCopyWidth = _networkLayout.Width * 4,
                PreferredCopyHeight = _networkLayout.Height * 4
            };

            // The container is cleared so that it holds only the new layout; the previous layout
            // was already disposed at the top of the rebuild.
            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(bciNetworkLayout);

            // Show or hide the legend component of the control
            if (bShowLegend == true)
            {
                // The legend goes straight after the diagram container. CreateLegend is called
                // only after the lane loops have run, so the TWSC major road flag is already set
                // when it is read.
                if (flowDocument != null && !flowDocument.Blocks.Contains(sectionLegend))
                    flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
                CreateLegend();
            }
            else
            {
                if (flowDocument != null && flowDocument.Blocks.Contains(sectionLegend))
                    flowDocument.Blocks.Remove(sectionLegend);
            }

            if (bShowFootNotes == true)
            {
                // Footnotes go after the legend when it is present, and otherwise directly after
                // the diagram.
                if (flowDocument != null && !flowDocument.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (flowDocument.Blocks.Contains(sectionLegend))
                        flowDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else
                        flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                }
                populateLegendFootnotes();
            }
            else
            {
                if (flowDocument != null && flowDocument.Blocks.Contains(sectionLegendFootnotes))
                    flowDocument.Blocks.Remove(sectionLegendFootnotes);
            }

            // The signal coordination reference appears only for display 32 with the legend on. It
            // is placed after the footnotes, the legend or the diagram, whichever is found first
            // in that order.
            if (MovementDisplayInfo.Movementdisplay_id == 32 && bShowLegend)
            {
                if (sectionContainer.Parent != null)
                {
                    if (flowDocument != null && !flowDocument.Blocks.Contains(SignalCoordinationReference))
                    {
                        if (flowDocument.Blocks.Contains(sectionLegendFootnotes))
                            flowDocument.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                        else if (flowDocument.Blocks.Contains(sectionLegend))
                            flowDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                        else
                            flowDocument.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                    }

                    MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
                }
            }
            else
            {
                if (flowDocument != null && flowDocument.Blocks.Contains(SignalCoordinationReference))
                    flowDocument.Blocks.Remove(SignalCoordinationReference);
            }

            // The base implementation runs last, after all sections of this fragment have been
            // built.
            base.CreateDocumentContent();
        }

        /// <summary>
        /// Each real lane is coloured by reading the brush from the Output_lane property named by
        /// the display. A missing property name throws here. Lanes without output and non-lane
        /// leg items are drawn white.
        /// </summary>
        private void SetLaneColours(SiteLayout layout)
        {
            // Only SiteLane items are visited, so other leg item types keep whatever colour they
            // already had.
            foreach (SiteLeg siteLeg in layout.SiteLegs)
            {
                foreach (var siteLane in siteLeg.LegItems.OfType<SiteLane>())
                {
                    var laneOutput = siteLane.LaneOutput;
                    if (siteLane.LegItemType == enumSILegItemTypes.Lane && laneOutput != null)
                    {
                        // The brush is found by reflection from the property name held in the
                        // display info and cast to SolidColorBrush; a property holding any other
                        // brush type would fail the cast.
                        var lanePropVal = (SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle)
                                                            .GetValue(laneOutput);
                        siteLane.OverrideColour = lanePropVal.Color;

                        // A capacity adjustment flag of 2 on any lane sets the user-specified
                        // capacity adjustment flag for this rebuild.
                        if (laneOutput.Capacity_adj_flag == 2)
                        {
                            bShowUserSpecifiedCapacityAdjLegend = true;
                        }

                        // A level of service of 0 on any lane turns on the continuous-movement
                        // legend entry that CreateLegend adds for display 3.
                        if (laneOutput.Level_of_service == 0)
                        {
                            bHasLOS_TWSC_MajorRoad = true;
                        }
                    }
                    else
                    {
                        siteLane.OverrideColour = Colors.White;
                    }
                }
            }
        }

        /// <summary>
        /// Draws one black arrow for each lane with output whose lane-change count to the left or
        /// right is positive; the size of the count does not change the arrow.
        /// </summary>
        private void AddLaneChanges(SiteLayout layout)
        {
            foreach (SiteLeg siteLeg in layout.SiteLegs)
            {
                // Lanes without LaneOutput are filtered out here, so no arrows are drawn from
                // them.
                var queryLaneOutput = from l in siteLeg.LegItems.OfType<SiteLane>() where l.LaneOutput != null select l;
                foreach (var siteLane in queryLaneOutput)
                {
                    var siteLaneOutput = siteLane.LaneOutput;

                    if (siteLane.LegItemType == enumSILegItemTypes.Lane)
                    {
                        // Left and right are defined relative to the driving side: under
                        // right-hand driving "next" is NextLane, and DriveOnLeft swaps NextLane
                        // and PreviousLane.
                        var vNextLane = !layout.DriveOnLeft ? siteLane.NextLane : siteLane.PreviousLane;

                        var vPrevLane = !layout.DriveOnLeft ? siteLane.PreviousLane : siteLane.NextLane;

                        // Check if this lane has changed lane to the left
                        if (vNextLane != null && siteLaneOutput.Lane_change_to_left > 0)
                        {
                            // For a Lane item, the arrow runs from segment end 4 of this lane to
                            // segment end 3 of the neighbour. For example, under right-hand
                            // driving with Lane_change_to_left of 3 and a NextLane, one arrow
                            // joins this lane's end 4 to NextLane's end 3.
                            ArrowLine MajorRoadLineToLeft = new ArrowLine();
                            MajorRoadLineToLeft.X1 = (siteLane).SegmentEnds[4].CentrePoint.X;
                            MajorRoadLineToLeft.Y1 = (siteLane).SegmentEnds[4].CentrePoint.Y;
                            MajorRoadLineToLeft.X2 = (vNextLane).SegmentEnds[3].CentrePoint.X;
                            MajorRoadLineToLeft.Y2 = (vNextLane).SegmentEnds[3].CentrePoint.Y;
                            MajorRoadLineToLeft.Stroke = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToLeft.Fill = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToLeft.StrokeThickness = 0.3;
                            MajorRoadLineToLeft.HeadHeight = 1;
                            MajorRoadLineToLeft.HeadWidth = 1;
                            MajorRoadLineToLeft.FillHead = true;
                            ArrowLine al = MajorRoadLineToLeft;
                            // A Z index of 2000 places the arrow above the lane shapes in the same
                            // layout panel.
                            Panel.SetZIndex(al, 2000);
                            layout.Children.Add(al);
                        }

                        // Check if this lane has changed lane to the right
                        if (vPrevLane != null && siteLaneOutput.Lane_change_to_right > 0)
                        {
                            ArrowLine MajorRoadLineToRight = new ArrowLine();
                            MajorRoadLineToRight.X1 = (siteLane).SegmentEnds[4].CentrePoint.X;
                            MajorRoadLineToRight.Y1 = (siteLane).SegmentEnds[4].CentrePoint.Y;
                            MajorRoadLineToRight.X2 = (vPrevLane).SegmentEnds[3].CentrePoint.X;
                            MajorRoadLineToRight.Y2 = (vPrevLane).SegmentEnds[3].CentrePoint.Y;
                            MajorRoadLineToRight.Stroke = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToRight.Fill = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToRight.StrokeThickness = 0.3;
                            MajorRoadLineToRight.HeadHeight = 1;
                            MajorRoadLineToRight.HeadWidth = 1;
                            MajorRoadLineToRight.FillHead = true;
                            ArrowLine al = MajorRoadLineToRight;
                            Panel.SetZIndex(al, 2000);
                            layout.Children.Add(al);
                        }
                    }
                    else
                    {
                        // Other leg item types use the reverse segment ends, from 3 on this lane
                        // to 4 on the neighbour. A left change targets the previous lane here,
                        // where a Lane item targets the next one.
                        var vPrevLane = !layout.DriveOnLeft ? siteLane.PreviousLane : siteLane.NextLane;

                        var vNextLane = !layout.DriveOnLeft ? siteLane.NextLane : siteLane.PreviousLane;

                        if (vPrevLane != null && siteLaneOutput.Lane_change_to_left > 0)
                        {
                            ArrowLine MajorRoadLineToLeft = new ArrowLine();
                            MajorRoadLineToLeft.X1 = (siteLane).SegmentEnds[3].CentrePoint.X;
                            MajorRoadLineToLeft.Y1 = (siteLane).SegmentEnds[3].CentrePoint.Y;
                            MajorRoadLineToLeft.X2 = (vPrevLane).SegmentEnds[4].CentrePoint.X;
                            MajorRoadLineToLeft.Y2 = (vPrevLane).SegmentEnds[4].CentrePoint.Y;
                            MajorRoadLineToLeft.Stroke = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToLeft.Fill = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToLeft.StrokeThickness = 0.3;
                            MajorRoadLineToLeft.HeadHeight = 1;
                            MajorRoadLineToLeft.HeadWidth = 1;
                            MajorRoadLineToLeft.FillHead = true;
                            ArrowLine al = MajorRoadLineToLeft;
                            Panel.SetZIndex(al, 2000);
                            layout.Children.Add(al);
                        }

                        if (vNextLane != null && siteLaneOutput.Lane_change_to_right > 0)
                        {
                            ArrowLine MajorRoadLineToRight = new ArrowLine();
                            MajorRoadLineToRight.X1 = (siteLane).SegmentEnds[3].CentrePoint.X;
                            MajorRoadLineToRight.Y1 = (siteLane).SegmentEnds[3].CentrePoint.Y;
                            MajorRoadLineToRight.X2 = (vNextLane).SegmentEnds[4].CentrePoint.X;
                            MajorRoadLineToRight.Y2 = (vNextLane).SegmentEnds[4].CentrePoint.Y;
                            MajorRoadLineToRight.Stroke = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToRight.Fill = System.Windows.Media.Brushes.Black;
                            MajorRoadLineToRight.StrokeThickness = 0.3;
                            MajorRoadLineToRight.HeadHeight = 1;
                            MajorRoadLineToRight.HeadWidth = 1;
                            MajorRoadLineToRight.FillHead = true;
                            ArrowLine al = MajorRoadLineToRight;
                            Panel.SetZIndex(al, 2000);
                            layout.Children.Add(al);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes the HCM delay and queue formula notes as separate lines in the footnote
        /// paragraph, and removes the footnotes section when both notes are empty.
        /// </summary>
        private void populateLegendFootnotes()
        {
            var legendComment = FindName("paragLegendComment") as Paragraph;
            legendComment.Inlines.Clear();
            StringBuilder rangeCommentBuilder = new StringBuilder();
            enumSIResourcesMovementDisplays resourceKey = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            // The formula notes are looked up against the network of the layout just built, for
            // the display id cast to the display enum.
            rangeCommentBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(this.NetworkLayout.Network, resourceKey));
            rangeCommentBuilder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(this.NetworkLayout.Network, resourceKey));

            var flowDocument = sectionContainer.Parent as FlowDocument;
            if (flowDocument != null && !flowDocument.Blocks.Contains(sectionLegendFootnotes))
            {
                // When the footnotes section is missing, it goes after the legend, or else after
                // the diagnostic notes section.
                if (flowDocument.Blocks.Contains(sectionLegend))
                    flowDocument.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                else
                    flowDocument.Blocks.InsertAfter(FindName("sectionDiagnosticNotes") as Block, sectionLegendFootnotes);
            }

            bool hasComments = false;
            // Splitting on the newline and then stripping carriage returns gives clean lines. For
            // example, "A\r\nB\r\n" trims to "A\r\nB", splits into "A\r" and "B", and becomes Run
            // A, LineBreak, Run B. Two empty notes give one empty piece, which is skipped.
            foreach (var commentLine in rangeCommentBuilder.ToString().Trim().Split('\n'))
            {
                var commentText = commentLine.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (string.IsNullOrEmpty(commentText))
                    continue;

                // A LineBreak goes in only between runs, so the paragraph never begins with an
                // empty line.
                if (legendComment.Inlines.Count > 0)
                    legendComment.Inlines.Add(new LineBreak());

                legendComment.Inlines.Add(new Run(commentText));
                hasComments = true;
            }

            // FindResource throws when the font size resource is absent, whereas the other lookups
            // here use TryFindResource.
            legendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");

            // Remove the footnotes section when there is nothing to show in it
            if (!hasComments && flowDocument != null && flowDocument.Blocks.Contains(sectionLegendFootnotes))
                flowDocument.Blocks.Remove(sectionLegendFootnotes);
        }

        /// <summary>
        /// Fills the legend cells and rating texts for the current display id. Capacity reduction
        /// displays 27 and 28 have their own colour scale; all other displays use the six-level
        /// rating scale plus an optional extra entry.
        /// </summary>
        private void CreateLegend()
        {
            var network = AssignScheme.Network;

            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            var cellLegendExcellent = FindName("cellLegendExcellent") as TableCell;
            var cellLegendVeryGood = FindName("cellLegendVeryGood") as TableCell;
            var cellLegendGood = FindName("cellLegendGood") as TableCell;
            var cellLegendFair = FindName("cellLegendFair") as TableCell;
            var cellLegendPoor = FindName("cellLegendPoor") as TableCell;
            var cellLegendVeryPoor = FindName("cellLegendVeryPoor") as TableCell;
            var cellLegendContinuous = FindName("cellLegendContinuous") as TableCell;


            var RunLegendRatingText_Excellent = FindName("RunLegendRatingText_Excellent") as BindableRun;
            var RunLegendRatingText_VeryGood = FindName("RunLegendRatingText_VeryGood") as BindableRun;
            var RunLegendRatingText_Good = FindName("RunLegendRatingText_Good") as BindableRun;
            var RunLegendRatingText_Fair = FindName("RunLegendRatingText_Fair") as BindableRun;
            var RunLegendRatingText_Poor = FindName("RunLegendRatingText_Poor") as BindableRun;
            var RunLegendRatingText_VeryPoor = FindName("RunLegendRatingText_VeryPoor") as BindableRun;
            var RunLegendRatingText_ContinuousMov = FindName("RunLegendRatingText_ContinuousMov") as BindableRun;

            // The capacity reduction displays fill only the first four cells, plus a hatch entry
            // in the Poor cell for display 28. The early return skips the six-level scale and the
            // extra entry.
            if (MovementDisplayInfo.Movementdisplay_id == 27 || MovementDisplayInfo.Movementdisplay_id == 28)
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
                    //Add legend for hatch fill
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as string;
                }

                return;
            }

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

            // For display 3, the continuous-movement entry is added only when SetLaneColours found
            // a lane with level of service 0 during this rebuild.
            if (MovementDisplayInfo.Movementdisplay_id == 3)
            {
                if (bHasLOS_TWSC_MajorRoad)
                {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushNetworkDisplayColorClass_Continuous");
                    RunLegendRatingText_ContinuousMov.Text = TryFindResource("enumLOS_MovDisplayLegend_0") as string;
                }
            }
            else if (MovementDisplayInfo.Movementdisplay_id == 32)
            {
                PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.NA);
            }
            else if (MovementDisplayInfo.Movementdisplay_id == 24 || MovementDisplayInfo.Movementdisplay_id == 25 || MovementDisplayInfo.Movementdisplay_id == 26)
            {
                // For displays 24 to 26, finding the first lane in any site with percentile flag 1
                // adds the hatch legend and footnote N9. The loop then stops, so N9 is added at
                // most once per call. Any N9 row added by an earlier rebuild is removed first, so
                // the table holds at most one N9 row.
                if (_rowN9 != null)
                {
                    tablerowgroupFootNote.Rows.Remove(_rowN9);
                    _rowN9 = null;
                }

                foreach (var networkSite in network.NetworkSites)
                {
                    // Sites with no output set for the scheme are skipped, so they cannot trigger
                    // the hatch legend.
                    var outputset = AssignScheme.GetNetworkSiteOutputset(networkSite);
                    if (outputset == null)
                        continue;

                    if (outputset.Output_legs.Any(leg => leg.Output_lanes.Any(lane => lane.Queue_maxback_percentile_flag == 1)))
                    {
                        //Add legend for hatch fill
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_Other");
                        RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Other);

                        //Add foot note N9
                        var rowN9 = new TableRow();
                        rowN9.Cells.Add(createFootNoteNumCell("N9"));

                        Paragraph paragN9 = new Paragraph(new Run(TryFindResource("reportLaneSummaryFootnote_N9") as string));
                        paragN9.TextAlignment = System.Windows.TextAlignment.Left;
                        paragN9.Foreground = TryFindResource("outputReportBrushTextFootNoteForeground") as Brush;
                        rowN9.Cells.Add(new TableCell(paragN9));
                        tablerowgroupFootNote.Rows.Add(rowN9);
                        _rowN9 = rowN9;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Populates a legend cell with a rectangle filled with the specified brush.
        /// </summary>
        /// <param name="cell">The cell to populate.</param>
        /// <param name="brushResKey">The resource key of the brush used to fill the rectangle.</param>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            // The cell's blocks are cleared before the rectangle is added, so repeated rebuilds
            // replace the legend swatch instead of stacking swatches.
            cell.Blocks.Clear();
            Rectangle data = new Rectangle();
            data.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;

            data.Fill = TryFindResource(brushResKey) as Brush;

            PopulateLegendCell(cell, data);
        }

        /// <summary>
        /// Creates a legend cell displaying the specified <paramref name="element"/>.
        /// </summary>
        /// <param name="cell">The cell to populate.</param>
        /// <param name="element">The element to display.</param>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            // The element is wrapped in a transparent border 2 larger than it, with padding 1. For
            // example, a 20 by 10 rectangle gives a 22 by 12 border, shown at 22 by 12 from a 44
            // by 24 bitmap.
            cell.Blocks.Clear();

            System.Windows.Controls.Border bo = new System.Windows.Controls.Border();
            bo.Width = element.Width + 2; bo.Height = element.Height + 2;
            bo.Padding = new Thickness(1);
            bo.Background = System.Windows.Media.Brushes.Transparent;

            bo.Child = element;

            Paragraph legendLine = new System.Windows.Documents.Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(bo, new System.Windows.Size(bo.Width, bo.Height), new System.Windows.Size(bo.Width * 2, bo.Height * 2))) { BaselineAlignment = BaselineAlignment.Center, PreferredCopyMaxWidth = bo.Width, PreferredCopyMaxHeight = bo.Height });
            legendLine.TextAlignment = TextAlignment.Center;
            legendLine.Inlines.Add(new Run(""));

            cell.Blocks.Add(legendLine);
        }

        private Image GenerateLegendImage(FrameworkElement element, System.Windows.Size imageSize, System.Windows.Size imageSourceSize)
        {
            // The element is not part of any visual tree, so the Viewbox must be measured,
            // arranged and updated before it is rendered; without this layout pass it would have
            // no size to draw.
            Viewbox retval = new Viewbox() { Width = element.Width, Height = element.Height, Child = element };
            retval.Measure(new System.Windows.Size(retval.Width, retval.Height));

            retval.Arrange(new Rect(0, 0, retval.Width, retval.Height));
            retval.UpdateLayout();

            // The image is shown at imageSize, while its bitmap is made at imageSourceSize.
            // Uniform stretch keeps the aspect ratio when the two sizes differ.
            Image retvalImage = new Image { Width = imageSize.Width, Height = imageSize.Height, Stretch = Stretch.Uniform, Source = element.GetRenderTargetBitmap(imageSourceSize) };
            return retvalImage;
        }

        #endregion

        #region Dependency Properties

        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        /// <summary>
        /// Every change of display info rebuilds the document. A null value leaves the document
        /// with no diagram, because the rebuild disposes the layout and then returns early.
        /// </summary>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }

        /// <summary>
        /// The metadata sets no default value, so MovementDisplayInfo starts as null, and a rebuild
        /// before it is set produces no diagram.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(AssignNetworkLaneDisplayFlowDoc), new PropertyMetadata((s, e) => ((AssignNetworkLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e)));

        #endregion

    }
}
