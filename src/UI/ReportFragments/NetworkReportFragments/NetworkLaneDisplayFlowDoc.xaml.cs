/*
 * Builds a printable report page that shows a whole network's lane layout, coloured or annotated
 * according to the selected movement display, together with optional notes, a colour legend,
 * formula footnotes and a signal coordination table. Every rebuild goes through
 * CreateDocumentContent, which runs whenever the movement display, the report template fragment or
 * the report settings change. Each rebuild discards the previous network layout, creates a new
 * one, and adjusts its lanes. It then moves named XAML sections into or out of the parent
 * FlowDocument so that the notes, diagram, legend, footnotes and coordination table keep a fixed
 * top-to-bottom order. The lane pass sets flags and a saved footnote row, and the legend pass
 * reads them later in the same rebuild.
 */
using AlroVex.GUIResources;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class NetworkLaneDisplayFlowDoc : AlroVex.SI.UI.Controls.BaseNetworkOutputFlowDocument
    {
        /// <summary>
        /// Reset at the start of each rebuild and set while lanes are coloured when any lane output
        /// has Capacity_adj_flag equal to 2.
        /// </summary>
        private bool bShowUserSpecifiedCapacityAdjLegend;
        /// <summary>
        /// Reset at the start of each rebuild and set by SetLaneColours when any coloured lane has
        /// Level_of_service 0. CreateLegend reads it for display ID 3, and that works only because
        /// lane colouring runs first.
        /// </summary>
        private bool bHasLOS_TWSC_MajorRoad;
        /// <summary>
        /// Holds the N9 footnote row added by the latest legend build, so the next rebuild can take
        /// it out of the footnote table before it decides again whether to add one.
        /// </summary>
        private TableRow _rowN9;

		#region DependencyProperties

		/// <summary>
		/// Each new value rebuilds the whole document through OnMovementDisplayInfoChanged, so
		/// assigning this property is enough to refresh the report.
		/// </summary>
		public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(NetworkLaneDisplayFlowDoc), new PropertyMetadata((s, e) => { ((NetworkLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e); }));
		#endregion

		public NetworkLaneDisplayFlowDoc()
        {
			// Loads the XAML that defines the named sections, cells and runs that the rest of the
			// class looks up and moves around.
			InitializeComponent();
        }

        #region BaseNetworkOutputFlowDocument overridden logic

        /// <summary>
        /// Only forwards to the base class. A change of network does not rebuild the content here.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base class updates its state first, so FootnotesVisible and LegendVisible on the
            // template fragment are current before the rebuild reads them.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The rebuild is skipped while no network is set. CreateDocumentContent itself also
            // returns early when Output or MovementDisplayInfo is null.
            if (Network != null)
                CreateDocumentContent();
        }

        #endregion

        /// <summary>
        /// Holds the layout from the latest rebuild. It is null before the first rebuild and again
        /// for as long as a rebuild stops early at its null check. populateLegendFootnotes reads
        /// its Network.
        /// </summary>
        public NetworkLayout NetworkLayout { get { return _networkLayout; } }
        /// <summary>
        /// The selected site is passed to each new NetworkLayout and decides whether the CCG note
        /// applies.
        /// </summary>
        public NetworkSite SelectedNetworkSite { get { return _selectedNetworkSite; } set { _selectedNetworkSite = value; } }

        private NetworkLayout _networkLayout;
        private NetworkSite _selectedNetworkSite;

        /// <summary>
        /// Releases the previous diagram before a rebuild replaces it. Any exception thrown by
        /// Dispose is swallowed, and the finally block clears the field in every case so that no
        /// disposed layout stays referenced.
        /// </summary>
        private void DisposeNetworkLayout()
        {
            if (_networkLayout != null)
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

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds the whole document whenever this event is raised.
            CreateDocumentContent();
        }


        protected override void CreateDocumentContent()
        {
            // Runs before the null checks, so an early return below still leaves no layout behind.
            DisposeNetworkLayout();

            // Both flags must be cleared here. Otherwise a value from a previous movement display
            // would carry into this legend.
            bShowUserSpecifiedCapacityAdjLegend = false;
            bHasLOS_TWSC_MajorRoad = false;

            if (Output == null || MovementDisplayInfo == null)
                return;

            // True only when a site is selected and some site in its network has the same non-null
            // NetworkCCG_id.
            bool bSitesInCCG = SelectedNetworkSite != null && SelectedNetworkSite.Network.NetworkSites.Any(x => x.NetworkCCG_id != null && x.NetworkCCG_id == SelectedNetworkSite.NetworkCCG_id);

            // Reads the standard settings of report 204 and its first fragment entry. These values
            // are used only when no template fragment is assigned.
            bool reportFootnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 204).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
            bool footnotesVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.FootnotesVisible.Value : false;

            bool reportLegendVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 204).StandardReportFragmentSettings.FirstOrDefault().LegendVisible;
            bool legendVisible = UserRepTemplateReportFragment != null ? UserRepTemplateReportFragment.LegendVisible.Value : false;

            // A template fragment, when present, wins over the standard report settings. For
            // example, a template with FootnotesVisible false hides the footnotes even when the
            // standard setting shows them.
            bool showFootnotes = UserRepTemplateReportFragment != null ? footnotesVisible : reportFootnotesVisible;
            bool showLegend = UserRepTemplateReportFragment != null ? legendVisible : reportLegendVisible;

            // Every section move below depends on the parent of sectionContainer being the
            // FlowDocument. When the container is not attached yet, only the text properties are
            // updated.
            if (bSitesInCCG && showFootnotes)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    // The Contains check keeps repeated rebuilds from inserting the same block
                    // twice. The CCG note always goes first in the document.
                    if (!doc.Blocks.Contains(sectionCCGInfo))
                        doc.Blocks.InsertBefore(doc.Blocks.FirstBlock, sectionCCGInfo);
                }

                CCGMessage.Text = (string)TryFindResource("noteSitesInCCGDisplayed");
            }
            else
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc.Blocks.Contains(sectionCCGInfo))
                        doc.Blocks.Remove(sectionCCGInfo);
                }
            }

            // Matches both the plain and the percentage form of the queue storage ratio display by
            // resource name.
            bool isQueueStorageRatio = MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent";

            if (showFootnotes && isQueueStorageRatio)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    // The short-lane note goes directly after the CCG section when that is
                    // present, and otherwise just before the diagram.
                    if (!doc.Blocks.Contains(sectionShortLane) && doc.Blocks.Contains(sectionCCGInfo))
                        doc.Blocks.InsertAfter((Block)FindName("sectionCCGInfo"), sectionShortLane);
                    else if (!doc.Blocks.Contains(sectionShortLane))
                        doc.Blocks.InsertBefore(sectionContainer, sectionShortLane);
                }

                // The note wording follows the network's setting for whether short lanes count in
                // the approach queue storage ratio.
                if (Network.IsShortlaneQueueStorageRatioIncl)
                    shortLaneIncluded.Text = (string)TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio");
                else
                    shortLaneIncluded.Text = (string)TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio");
            }
            else
            {
                // When the short-lane note is hidden but the CCG note is still shown, the CCG text
                // gets a trailing newline.
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc.Blocks.Contains(sectionShortLane))
                        doc.Blocks.Remove(sectionShortLane);

                    if (doc.Blocks.Contains(sectionCCGInfo))
                        CCGMessage.Text = (string)TryFindResource("noteSitesInCCGDisplayed") + "\n";
                }
            }

            // Builds a fresh diagram bound to the current network and selected site. Layout style
            // 3 and the three flags are passed as they stand.
            _networkLayout = new NetworkLayout((NetworkLayoutStyle)3, false, true, false) { SelectedNetworkSite = SelectedNetworkSite, Network = Network };
            _networkLayout.Background = Brushes.Transparent;
            _networkLayout.HorizontalAlignment = HorizontalAlignment.Left;

            // Each site control whose layout has a network site gets its own context menu for that
            // site.
            foreach (FullNetworkLayoutControl nlc in _networkLayout.Children.OfType<FullNetworkLayoutControl>())
            {
                SiteLayout layout = nlc.Layout;
                NetworkSite selectedNetworkSite = nlc.NetworkSite;
                if (selectedNetworkSite != null)
                    layout.ContextMenu = new NetworkSiteLayoutContextMenu(selectedNetworkSite);
            }

            foreach (FullNetworkLayoutControl nlc in _networkLayout.Children.OfType<FullNetworkLayoutControl>())
            {
                // A display that names a vehicle arrow colour property colours lanes from their
                // output. Otherwise display ID 31 draws lane-change arrows. Any other display
                // leaves the lanes as built.
                if (MovementDisplayInfo.Property_arrowcolor_vehicle != null)
                    SetLaneColours(nlc.Layout);
                else if (MovementDisplayInfo.Movementdisplay_id == 31)
                    AddLaneChanges(nlc.Layout);
            }

            // Lane link controls are refreshed after the lanes have been recoloured or annotated.
            foreach (var control in _networkLayout.Children.OfType<FullNetworkLayoutLaneLinkControl>())
                control.Refresh();

            // The page width only grows, and it keeps a 50-unit margin. Example: the first build
            // with a 600-wide layout gives 650; a later 700-wide layout gives max(650, 750) = 750;
            // a later 500-wide layout leaves it at 750.
            if (double.IsNaN(MinPageWidth))
                MinPageWidth = _networkLayout.Width + 50;
            else if (double.IsNaN(_networkLayout.Width) == false)
                MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);

            // Sets preferred copy sizes at four times the layout size. For example, a 600 x 400
            // layout gives a 2400 x 1600 copy source.
            var container = new BitmappableBlockUIContainer(_networkLayout) { PreferredCopySourceWidth = _networkLayout.Width * 4, PreferredCopySourceHeight = _networkLayout.Height * 4, PreferredCopyWidth = _networkLayout.Width * 4, PreferredCopyHeight = _networkLayout.Height * 4, };
            // Clearing first means the container holds only this rebuild's diagram.
            sectionContainer.Blocks.Clear();
            sectionContainer.Blocks.Add(container);

            if (showLegend)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    // The legend always sits directly after the diagram.
                    if (!doc.Blocks.Contains(sectionLegend))
                        doc.Blocks.InsertAfter((Block)FindName("sectionContainer"), sectionLegend);
                }

                // Runs after the lane pass, because the display ID 3 branch depends on
                // bHasLOS_TWSC_MajorRoad set there.
                CreateLegend();
            }
            else
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc.Blocks.Contains(sectionLegend))
                        doc.Blocks.Remove(sectionLegend);
                }
            }

            if (showFootnotes)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    // Footnotes go after the legend when it is shown, and otherwise after the
                    // diagram.
                    if (!doc.Blocks.Contains(sectionLegendFootnotes))
                    {
                        if (doc.Blocks.Contains(sectionLegend))
                            doc.Blocks.InsertAfter((Block)FindName("sectionLegend"), sectionLegendFootnotes);
                        else
                            doc.Blocks.InsertAfter((Block)FindName("sectionContainer"), sectionLegendFootnotes);
                    }
                }

                // May take the footnotes section out again when the formula text yields no
                // non-empty line.
                populateLegendFootnotes();
            }
            else
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc.Blocks.Contains(sectionLegendFootnotes))
                        doc.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            // The signal coordination table appears only for display ID 32 and only when the
            // legend is shown. It goes after the last of footnotes, legend or diagram that is
            // present.
            if (MovementDisplayInfo.Movementdisplay_id == 32 && showLegend)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (!doc.Blocks.Contains(SignalCoordinationReference))
                    {
                        if (doc.Blocks.Contains(sectionLegendFootnotes))
                            doc.Blocks.InsertAfter((Block)FindName("sectionLegendFootnotes"), SignalCoordinationReference);
                        else if (doc.Blocks.Contains(sectionLegend))
                            doc.Blocks.InsertAfter((Block)FindName("sectionLegend"), SignalCoordinationReference);
                        else
                            doc.Blocks.InsertAfter((Block)FindName("sectionContainer"), SignalCoordinationReference);
                    }

                    // Builds the table only when the section is attached to the document.
                    MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
                }
            }
            else
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc.Blocks.Contains(SignalCoordinationReference))
                        doc.Blocks.Remove(SignalCoordinationReference);
                }
            }

            // Called last, after every block has been placed and filled.
            base.CreateDocumentContent();
        }

        /// <summary>
        /// Colours every lane of one site layout from a brush property on its lane output and
        /// records the legend flags along the way.
        /// </summary>
        private void SetLaneColours(SiteLayout layout)
        {
            foreach (var leg in layout.SiteLegs)
                foreach (SiteLane lane in leg.LegItems.OfType<SiteLane>())
                {
                    // Only items of type Lane that have output are coloured from data. Any other
                    // leg item, or a lane without output, is painted white.
                    if (lane.LegItemType == enumSILegItemTypes.Lane && lane.LaneOutput != null)
                    {
                        // Reflection by property name: the name must exist on Output_lane and
                        // return a SolidColorBrush, or this throws. Lanes without output are
                        // painted white.
                        var brush = (SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(lane.LaneOutput);
                        lane.OverrideColour = brush.Color;

                        if (lane.LaneOutput.Capacity_adj_flag == 2)
                            bShowUserSpecifiedCapacityAdjLegend = true;

                        if (lane.LaneOutput.Level_of_service == 0)
                            bHasLOS_TWSC_MajorRoad = true;
                    }
                    else
                        lane.OverrideColour = Colors.White;
                }
	}

        /// <summary>
        /// Draws lane-change arrows from each lane to its left or right neighbour when the output
        /// reports a change to that side. Lanes without output are skipped, unlike in
        /// SetLaneColours.
        /// </summary>
        private void AddLaneChanges(SiteLayout layout)
        {
            foreach (var leg in layout.SiteLegs)
            foreach (SiteLane lane in leg.LegItems.OfType<SiteLane>().Where(l => l.LaneOutput != null))
            {
                // For Lane items, the previous lane is on the left when traffic drives on the
                // left, and the next lane is on the left otherwise. Arrows run from segment end 4
                // of this lane to segment end 3 of the neighbour.
                if (lane.LegItemType == enumSILegItemTypes.Lane)
                {
                    SiteLane leftLane = layout.DriveOnLeft ? lane.PreviousLane : lane.NextLane;
                    SiteLane rightLane = layout.DriveOnLeft ? lane.NextLane : lane.PreviousLane;

                    // An arrow is drawn only when the neighbour exists and the count is positive.
                    // A zero or negative Lane_change_to_left draws nothing.
                    if (leftLane != null && lane.LaneOutput.Lane_change_to_left > 0)
                    {
                        var arrow = new ArrowLine
                        {
                            X1 = lane.SegmentEnds[4].CentrePoint.X,
                            Y1 = lane.SegmentEnds[4].CentrePoint.Y,
                            X2 = leftLane.SegmentEnds[3].CentrePoint.X,
                            Y2 = leftLane.SegmentEnds[3].CentrePoint.Y,
                            Stroke = Brushes.Black,
                            Fill = Brushes.Black,
                            StrokeThickness = 0.3,
                            HeadHeight = 1,
                            HeadWidth = 1,
                            FillHead = true
                        };

                        Panel.SetZIndex(arrow, 2000); //ensure arrow always on top
                        layout.Children.Add(arrow);
                    }

                    if (rightLane != null && lane.LaneOutput.Lane_change_to_right > 0)
                    {
                        var arrow = new ArrowLine
                        {
                            X1 = lane.SegmentEnds[4].CentrePoint.X,
                            Y1 = lane.SegmentEnds[4].CentrePoint.Y,
                            X2 = rightLane.SegmentEnds[3].CentrePoint.X,
                            Y2 = rightLane.SegmentEnds[3].CentrePoint.Y,
                            Stroke = Brushes.Black,
                            Fill = Brushes.Black,
                            StrokeThickness = 0.3,
                            HeadHeight = 1,
                            HeadWidth = 1,
                            FillHead = true
                        };

                        Panel.SetZIndex(arrow, 2000); //ensure arrow always on top
                        layout.Children.Add(arrow);
                    }
                }
                else
                {
                    // For the other leg item types the neighbour mapping is swapped. Arrows run
                    // from segment end 3 to segment end 4 of the neighbour, the reverse of the
                    // Lane case.
                    SiteLane leftLane = layout.DriveOnLeft ? lane.NextLane : lane.PreviousLane;
                    SiteLane rightLane = layout.DriveOnLeft ? lane.PreviousLane : lane.NextLane;

                    if (leftLane != null && lane.LaneOutput.Lane_change_to_left > 0)
                    {
                        var arrow = new ArrowLine
                        {
                            X1 = lane.SegmentEnds[3].CentrePoint.X,
                            Y1 = lane.SegmentEnds[3].CentrePoint.Y,
                            X2 = leftLane.SegmentEnds[4].CentrePoint.X,
                            Y2 = leftLane.SegmentEnds[4].CentrePoint.Y,
                            Stroke = Brushes.Black,
                            Fill = Brushes.Black,
                            StrokeThickness = 0.3,
                            HeadHeight = 1,
                            HeadWidth = 1,
                            FillHead = true
                        };

                        Panel.SetZIndex(arrow, 2000); //ensure arrow always on top
                        layout.Children.Add(arrow);
                    }

                    if (rightLane != null && lane.LaneOutput.Lane_change_to_right > 0)
                    {
                        var arrow = new ArrowLine
                        {
                            X1 = lane.SegmentEnds[3].CentrePoint.X,
                            Y1 = lane.SegmentEnds[3].CentrePoint.Y,
                            X2 = rightLane.SegmentEnds[4].CentrePoint.X,
                            Y2 = rightLane.SegmentEnds[4].CentrePoint.Y,
                            Stroke = Brushes.Black,
                            Fill = Brushes.Black,
                            StrokeThickness = 0.3,
                            HeadHeight = 1,
                            HeadWidth = 1,
                            FillHead = true
                        };

                        Panel.SetZIndex(arrow, 2000); //ensure arrow always on top
                        layout.Children.Add(arrow);
                    }
                }
            }
        }

        /// <summary>
        /// Fills the legend footnote paragraph with the HCM delay and queue formula texts for the
        /// current display, one line each. The footnotes section is removed when no line has text.
        /// </summary>
        private void populateLegendFootnotes()
        {
            var paragLegendComment = (Paragraph)FindName("paragLegendComment");
            // Clearing first keeps lines from earlier rebuilds out of the paragraph.
            paragLegendComment.Inlines.Clear();
            StringBuilder builder = new StringBuilder();

            var movementDisplayId = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            //Excluding Ped and Cycle Movement
            builder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(NetworkLayout.Network, movementDisplayId));
            // NetworkLayout must already be built. CreateDocumentContent creates it before calling
            // this method.
            builder.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(NetworkLayout.Network, movementDisplayId));

            if (builder.Length == 0)
            {
                if (sectionContainer.Parent != null)
                {
                    FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                    if (doc.Blocks.Contains(sectionLegendFootnotes))
                        doc.Blocks.Remove(sectionLegendFootnotes);
                }
                return;
            }

            // Places the footnotes section after the legend, or after the diagram when no legend
            // is shown.
            if (sectionContainer.Parent != null)
            {
                FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                if (!doc.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (doc.Blocks.Contains(sectionLegend))
                        doc.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    else
                        doc.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                }
            }

            string[] splitOutput;
            int splitOutputIndex = 0;
            bool btext = false;
            string text = "";

            // Trim drops the outer whitespace and newlines. Each piece is then stripped of its
            // leftover \r. Example: "A\r\n\r\nB\r\n" trims to "A\r\n\r\nB" and splits into "A\r",
            // "\r" and "B", which gives the runs A and B with one LineBreak between them.
            splitOutput = builder.ToString().Trim().Split('\n');

            while (splitOutputIndex < splitOutput.Length)
            {
                text = splitOutput[splitOutputIndex].Replace("\r\n", "").Replace("\r", "").Replace("\n", "");
                if (!string.IsNullOrEmpty(text))
                {
                    // A LineBreak goes before every run except the first, so the paragraph never
                    // starts or ends with a blank line.
                    if (paragLegendComment.Inlines.Count > 0)
                        paragLegendComment.Inlines.Add(new LineBreak());
                    paragLegendComment.Inlines.Add(new Run(text));
                    // Records that at least one non-empty line was written.
                    btext = true;
                }
                splitOutputIndex++;
            }

            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");

            if (sectionContainer.Parent != null)
            {
                FlowDocument doc = (FlowDocument)sectionContainer.Parent;
                // Both formula texts gave only blank lines, so the empty footnotes section is
                // taken out.
                if (doc.Blocks.Contains(sectionLegendFootnotes) && btext != true)
                    doc.Blocks.Remove(sectionLegendFootnotes);
            }
        }

        /// <summary>
        /// Fills the legend swatches and rating texts for the current display. Display IDs 27 and
        /// 28 use the capacity-reduction colour classes, and every other display uses the six-step
        /// rating classes plus an optional extra row.
        /// </summary>
        private void CreateLegend()
        {
            // The colour description depends on whether the network's LOS method is delay based.
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);
            var cellLegendExcellent = (TableCell)FindName("cellLegendExcellent");
            var cellLegendVeryGood = (TableCell)FindName("cellLegendVeryGood");
            var cellLegendGood = (TableCell)FindName("cellLegendGood");
            var cellLegendFair = (TableCell)FindName("cellLegendFair");
            var cellLegendPoor = (TableCell)FindName("cellLegendPoor");
            var cellLegendVeryPoor = (TableCell)FindName("cellLegendVeryPoor");
            var cellLegendContinuous = (TableCell)FindName("cellLegendContinuous");

            BindableRun runLegendRatingTextExcellent = (BindableRun)FindName("RunLegendRatingText_Excellent");
            BindableRun runLegendRatingTextVeryGood = (BindableRun)FindName("RunLegendRatingText_VeryGood");
            BindableRun runLegendRatingTextGood = (BindableRun)FindName("RunLegendRatingText_Good");
            BindableRun runLegendRatingTextFair = (BindableRun)FindName("RunLegendRatingText_Fair");
            BindableRun runLegendRatingTextPoor = (BindableRun)FindName("RunLegendRatingText_Poor");
            BindableRun runLegendRatingTextVeryPoor = (BindableRun)FindName("RunLegendRatingText_VeryPoor");
            BindableRun runLegendRatingContinuousMov = (BindableRun)FindName("RunLegendRatingText_ContinuousMov");

            // IDs 27 and 28 fill the first four cells only. ID 28 also fills the Poor cell with
            // the user capacity-adjustment swatch. The return skips the general six-step legend
            // below.
            if (MovementDisplayInfo.Movementdisplay_id == 27 || MovementDisplayInfo.Movementdisplay_id == 28)
            {
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");

                runLegendRatingTextExcellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.None);
                runLegendRatingTextVeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.Low);
                runLegendRatingTextGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.High);
                runLegendRatingTextFair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.VeryHigh);

                if (MovementDisplayInfo.Movementdisplay_id == 28)
                {
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    runLegendRatingTextPoor.Text = (string)TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj");
                }

                return;
            }

            // General case: six swatches and six rating texts in order, each taken from the
            // movement display ID.
            PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
            PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
            PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
            PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
            PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
            PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");

            runLegendRatingTextExcellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
            runLegendRatingTextVeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
            runLegendRatingTextGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
            runLegendRatingTextFair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
            runLegendRatingTextPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
            runLegendRatingTextVeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);

            // Only IDs 3, 32 and 24 to 26 fill the extra continuous-movement cell. Other IDs leave
            // it unchanged.
            switch (MovementDisplayInfo.Movementdisplay_id)
            {
                case 3:
                    // For ID 3 the extra swatch is added only when some coloured lane had
                    // Level_of_service 0.
                    if (bHasLOS_TWSC_MajorRoad)
                    {
                        PopulateLegendCellWithRectangle(cellLegendContinuous, "brushNetworkDisplayColorClass_Continuous");
                        runLegendRatingContinuousMov.Text = (string)TryFindResource("enumLOS_MovDisplayLegend_0");
                    }
                    break;
                case 32:
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    runLegendRatingContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.None);
                    break;
                case 24:
                case 25:
                case 26:
                    // Only the first site with a flagged lane adds the swatch and footnote N9; the
                    // break stops duplicates. Any N9 row added by an earlier rebuild is removed
                    // first, so the table holds at most one N9 row.
                    if (_rowN9 != null)
                    {
                        tablerowgroupFootNote.Rows.Remove(_rowN9);
                        _rowN9 = null;
                    }

                    // Sites with no output set are skipped. The search stops at the first site
                    // that has any lane with Queue_maxback_percentile_flag 1.
                    foreach (NetworkSite site in Network.NetworkSites)
                    {
                        if (site.SiteOutputset != null && site.SiteOutputset.Output_legs.Any(leg => leg.Output_lanes.Any(lane => lane.Queue_maxback_percentile_flag == 1)))
                        {
                            PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_Other");
                            runLegendRatingContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Other);

                            var row = new TableRow();
                            // The new footnote row pairs the "N9" number cell with the N9 footnote
                            // text.
                            row.Cells.Add(createFootNoteNumCell("N9"));
                            var paragraph = new Paragraph(new Run((string)TryFindResource("reportLaneSummaryFootnote_N9")))
                            {
                                TextAlignment = TextAlignment.Left,
                                Foreground = (Brush)TryFindResource("outputReportBrushTextFootNoteForeground"),
                            };
                            row.Cells.Add(new TableCell(paragraph));
                            tablerowgroupFootNote.Rows.Add(row);
                            _rowN9 = row;
                            break;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears the cell and puts in a styled rectangle filled with the brush found under the
        /// given resource key.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();

            var rectangle = new Rectangle();
            rectangle.Style = (Style)TryFindResource("styleMovementDisplayLegendColourRectangle");
            // TryFindResource returns null for an unknown key, so the rectangle then has no fill.
            rectangle.Fill = (Brush)TryFindResource(brushResKey);

            PopulateLegendCell(cell, rectangle);
        }

        /// <summary>
        /// Wraps the element in a border 2 units larger in each direction with 1-unit padding,
        /// renders it to an image, and makes that image the cell's only paragraph.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
		{
            cell.Blocks.Clear();

            // Example: a 20 x 10 rectangle gives a 22 x 12 border. The image is shown at 22 x 12
            // from a 44 x 24 bitmap, because the source size is doubled.
            var border = new Border() { Width = element.Width + 2, Height = element.Height + 2, Padding = new Thickness(1), Background = Brushes.Transparent, Child = element };

            var paragraph = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
            {
                // Copy size is capped at the border size, and the image is centred on the text
                // baseline.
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
        /// Lays out the element inside a Viewbox of its own size and renders it to a bitmap at
        /// imageSourceSize. The Image shows that bitmap at imageSize with uniform stretch.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            Viewbox viewbox = new Viewbox { Width = element.Width, Height = element.Height, Child = element };

            // The element is not in a visual tree, so measure, arrange and UpdateLayout must run
            // before rendering. Without them the element has no layout to draw.
            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

			return new Image { Width = imageSize.Width, Height = imageSize.Height, Stretch = Stretch.Uniform, Source = element.GetRenderTargetBitmap(imageSourceSize) };
		}

        /// <summary>
        /// Makes the left-aligned footnote number cell in the superscript footnote colour.
        /// </summary>
        private TableCell createFootNoteNumCell(string text)
        {
            var paragraphTitle = new Paragraph(new Run(text)) { Foreground = (Brush)TryFindResource("outputReportBrushSuperscriptFootNoteForeground"), TextAlignment = TextAlignment.Left };
            return new TableCell(paragraphTitle);
        }

        #region Dependency Property CLR Wrappers

        /// <summary>
        /// CLR wrapper for MovementDisplayInfoProperty. Setting it triggers a rebuild through the
        /// property's change callback.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            // Rebuilds on every change, including a change to null. In that case the rebuild only
            // disposes the old layout and resets its flags before returning.
            CreateDocumentContent();
        }

        #endregion
    }
}
