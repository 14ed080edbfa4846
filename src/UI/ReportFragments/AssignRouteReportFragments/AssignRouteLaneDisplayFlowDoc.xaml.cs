/*
 * Builds a report page that draws a route's network layout with each lane coloured by the selected
 * movement display, together with an optional legend, footnotes, short-lane note and signal
 * coordination reference. CreateDocumentContent does all of the building. It runs again whenever
 * MovementDisplayInfo changes, when the route output options event fires (it is subscribed while
 * AssignScheme is set) and when the report template fragment changes. Each run disposes the
 * previous layout, builds a new one and colours its lanes through SetLaneColours, which also sets
 * showUserSpecifiedCapacityAdjLegend. It then inserts or removes named sections of the parent
 * FlowDocument in a fixed sequence, so a later section is placed after whichever earlier ones are
 * present.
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
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignRouteLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignRouteLaneDisplayFlowDoc : BaseRouteOutputFlowDocument
    {
        public AssignRouteLaneDisplayFlowDoc()
        {
            InitializeComponent();
        }

        #region Attached properties

        #region showUserSpecifiedCapacityAdjLegend

        /// <summary>
        /// CreateDocumentContent resets this flag to false on every build, and SetLaneColours sets
        /// it back to true when any coloured lane has Capacity_adj_flag equal to 2, so after a
        /// build it reflects only the current layout.
        /// </summary>
        public static DependencyProperty showUserSpecifiedCapacityAdjLegendProperty = DependencyProperty.Register("showUserSpecifiedCapacityAdjLegend", typeof(Boolean),
                                                                                                                         typeof(AssignRouteLaneDisplayFlowDoc), new PropertyMetadata((s, e) => ((AssignRouteLaneDisplayFlowDoc)s).showUserSpecifiedCapacityAdjLegendChanged(e)));

        public Boolean showUserSpecifiedCapacityAdjLegend
        {
            get { return (Boolean)GetValue(showUserSpecifiedCapacityAdjLegendProperty); }
            set { SetValue(showUserSpecifiedCapacityAdjLegendProperty, value); }
        }

        private void showUserSpecifiedCapacityAdjLegendChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion

        #region AssignScheme
        /// <summary>
        /// The options event is static, so its invocation list keeps a reference to this document
        /// for as long as the handler stays attached. The handler is attached while a scheme is set
        /// and detached when the scheme is cleared. Going from one scheme to another runs both
        /// lines, which leaves exactly one subscription.
        /// </summary>
        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null) UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_Route_Output_Changed;
            if (args.NewValue != null) UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_Route_Output_Changed;

            base.AssignSchemePropertyChanged(args);
        }

        #endregion

        #region UserReportTemplateReportFragment
        /// <summary>
        /// The base update runs first so that the rebuild reads the new fragment's legend, footnote
        /// and summary flags.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        #endregion
        #endregion

        #region Network layout

        /// <summary>
        /// Holds the layout from the latest successful build. It is null before the first build and
        /// after an early return, because every build disposes the old layout before checking its
        /// inputs.
        /// </summary>
        public NetworkLayout NetworkLayout
        {
            get { return _networkLayout; }
        }

        private NetworkLayout _networkLayout;

        /// <summary>
        /// Any exception thrown by Dispose is discarded, and the field is cleared in finally either
        /// way, so the next build always starts without a layout.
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
                { }
                finally
                {
                    _networkLayout = null;
                }
            }
        }
        #endregion

        #region User settings changed
        private void UserSettingsManager_Route_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }
        #endregion

        #region Create document content
        /// <summary>
        /// Each step here edits the parent FlowDocument's block list directly, so the order of the
        /// steps fixes the final layout: short lane note first, then the layout container, legend,
        /// footnotes and coordination reference.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            DisposeNetworkLayout();

            // Cleared before the null checks so that an early return does not leave the flag from
            // an earlier build.
            showUserSpecifiedCapacityAdjLegend = false;

            // Both returns come after DisposeNetworkLayout, so NetworkLayout is null when either
            // input is missing.
            if (Output == null)
            {
                return;
            }

            if (MovementDisplayInfo == null)
            {
                return;
            }

            // A value on the template fragment takes priority. Only when no fragment is set (or
            // its value is null) does the code fall back to the first fragment setting of the
            // standard report entry whose ReportID is 305. The same lookup is used for all three
            // flags.
            Boolean showLegend = UserRepTemplateReportFragment?.LegendVisible ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 305).StandardReportFragmentSettings.FirstOrDefault().LegendVisible;
            Boolean showFootnotes = UserRepTemplateReportFragment?.FootnotesVisible ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 305).StandardReportFragmentSettings.FirstOrDefault().FootnotesVisible;
            Boolean showSummaryDetails = UserRepTemplateReportFragment?.SummaryVisible ?? UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 305).StandardReportFragmentSettings.FirstOrDefault().SummaryVisible;

            // The short lane note is only shown for the queue storage ratio displays.
            if (showFootnotes && (MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratio" || MovementDisplayInfo.Resource_name == "movementdisplay_queuestorageratioPercent"))
            {
                // Every section edit goes through the container's parent. If the container is not
                // directly inside a FlowDocument, no sections are added or removed.
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && !parent.Blocks.Contains(sectionShortLane))
                {
                    // Inserting before the first block puts the note at the very top of the
                    // document, above the layout container.
                    parent.Blocks.InsertBefore(parent.Blocks.FirstBlock, sectionShortLane);
                }

                // The note text comes from resources chosen by the network's short-lane setting.
                // TryFindResource gives null when a key is missing, and the run text is then
                // empty.
                if (Route.Network.IsShortlaneQueueStorageRatioIncl)
                {
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio") as String;
                }
                else
                {
                    shortLaneIncluded.Text = TryFindResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio") as String;
                }
            }
            else
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && parent.Blocks.Contains(sectionShortLane))
                {
                    parent.Blocks.Remove(sectionShortLane);
                }
            }

            // A new layout is built on every run. It is read-only but interactive, and it uses the
            // current route, network, scheme and the user's choice of drawing the route within the
            // whole network.
            NetworkLayout nl = new NetworkLayout(NetworkLayoutStyle.ASSIGN_ROUTE_LANE_DISPLAY, isEditable: false, isInteractive: true, isEditMode: false)
            {
                Route = Route,
                ShowRouteArrows = false,
                ShowRouteAsPartOfNetwork = UserSettingsManager.Options_RouteOutput.IsRouteShownAsPartOfNetwork,
                Network = Route.Network,
                Background = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Left,
                AssignScheme = AssignScheme
            };

            _networkLayout = nl;
            
            // Each site control with a network site gets a context menu for that site. Children
            // that are not site controls are skipped.
            foreach (object child in _networkLayout.Children)
            {
                FullNetworkLayoutControl control = child as FullNetworkLayoutControl;
                if (control == null)
                {
                    continue;
                }

                AlroVex.SI.Graphics.Layout.Site.SiteLayout layout = control.Layout;
                NetworkSite site = control.NetworkSite;

                if (site != null)
                {
                    layout.ContextMenu = new NetworkSiteLayoutContextMenu(site);
                }
            }

            // Lanes are coloured site by site using the current movement display property.
            foreach (FullNetworkLayoutControl control in _networkLayout.Children.OfType<FullNetworkLayoutControl>())
            {
                SetLaneColours(control.Layout);
            }

            // The lane link controls are refreshed only after every site's lanes have been
            // coloured.
            foreach (FullNetworkLayoutLaneLinkControl laneLink in _networkLayout.Children.OfType<FullNetworkLayoutLaneLinkControl>())
            {
                laneLink.Refresh();
            }

            // Make the page wide enough for the network layout.
            if (Double.IsNaN(MinPageWidth))
            {
                MinPageWidth = _networkLayout.Width + 50;
            }
            else if (!Double.IsNaN(_networkLayout.Width))
            {
                MinPageWidth = Math.Max(MinPageWidth, _networkLayout.Width + 50);
            }

            // Clearing removes the previous build's container, which held the layout that was just
            // disposed.
            sectionContainer.Blocks.Clear();

            // Add resized
            sectionContainer.Blocks.Add(new BitmappableBlockUIContainer(_networkLayout) { PreferredCopySourceWidth = _networkLayout.Width * 4, PreferredCopySourceHeight = _networkLayout.Height * 4, PreferredCopyWidth = _networkLayout.Width * 4, PreferredCopyHeight = _networkLayout.Height * 4 });

            if (showLegend)
            {
                CreateLegend();
            }
            else
            {
                // When the legend is hidden, only its section is removed. Its cells keep whatever
                // content the last CreateLegend call gave them.
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && parent.Blocks.Contains(sectionLegend))
                {
                    parent.Blocks.Remove(sectionLegend);
                }
            }

            // The footnotes go straight after the legend when the legend is in the document, and
            // otherwise straight after the layout container. populateLegendFootnotes can still
            // remove this section again if it produces no text.
            if (showFootnotes)
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && !parent.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (parent.Blocks.Contains(sectionLegend))
                    {
                        parent.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        parent.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }

                populateLegendFootnotes();
            }
            else
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && parent.Blocks.Contains(sectionLegendFootnotes))
                {
                    parent.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            // The reference block goes after the last of footnotes, legend and container that is
            // present. Because the earlier steps have already run, it always ends up below them.
            if ((MovementDisplayInfo.Movementdisplay_id == 32) && showSummaryDetails)
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && !parent.Blocks.Contains(SignalCoordinationReference))
                {
                    if (parent.Blocks.Contains(sectionLegendFootnotes))
                    {
                        parent.Blocks.InsertAfter(FindName("sectionLegendFootnotes") as Block, SignalCoordinationReference);
                    }
                    else if (parent.Blocks.Contains(sectionLegend))
                    {
                        parent.Blocks.InsertAfter(FindName("sectionLegend") as Block, SignalCoordinationReference);
                    }
                    else
                    {
                        parent.Blocks.InsertAfter(FindName("sectionContainer") as Block, SignalCoordinationReference);
                    }
                }

                MovementDisplayHelper.CreateSignalCoordRefTable(this, null);
            }
            else
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && parent.Blocks.Contains(SignalCoordinationReference))
                {
                    parent.Blocks.Remove(SignalCoordinationReference);
                }
            }

            // The base implementation is called only after all sections are in their final places.
            base.CreateDocumentContent();
        }
        #endregion

        #region Legend for lane display

        /// <summary>
        /// Every SiteLane in every leg gets an OverrideColour on each call. White marks lanes that
        /// have no output or that the route option excludes.
        /// </summary>
        private void SetLaneColours(AlroVex.SI.Graphics.Layout.Site.SiteLayout layout)
        {
            // With a summary option other than the two checked below, every lane that has output
            // is coloured by the display.
            enumSIRouteOuputOptions routeOption = (enumSIRouteOuputOptions)Route.RouteSummaryOption;

            foreach (SiteLeg siteLeg in layout.SiteLegs)
            {
                foreach (SiteLane siteLane in siteLeg.LegItems.OfType<SiteLane>())
                {
                    // Items that are not lanes, and lanes without output data, cannot be rated, so
                    // they are drawn white.
                    if (siteLane.LegItemType != enumSILegItemTypes.Lane || siteLane.LaneOutput == null)
                    {
                        siteLane.OverrideColour = Colors.White;
                        continue;
                    }

                    #region Route colouring

                    // An approach counts as used when some route site entry for this layout's site
                    // has an origin equal to the leg's orientation.
                    if ((routeOption == enumSIRouteOuputOptions.approaches_used_by_route)
                        && !Route.RouteNwSites.Any(rns => rns.NetworkSite.Site == layout.Site && rns.Origin == siteLeg.Orientation))
                    {
                        // Approach is not an origin of the route.
                        siteLane.OverrideColour = Colors.White;
                    }
                    else if ((routeOption == enumSIRouteOuputOptions.lanes_used_by_route)
                        && !Route.RouteNwSites.Any(rns => rns.NetworkSite.Site == layout.Site && rns.Origin == siteLane.Parent.Orientation && siteLane.Destinations.Contains(rns.Destination)))
                    {
                        // Lane is not used by the route.
                        siteLane.OverrideColour = Colors.White;
                    }
                    else
                    {
                        // Set colours for route users
                        SolidColorBrush col = (SolidColorBrush)typeof(Output_lane).GetProperty(MovementDisplayInfo.Property_arrowcolor_vehicle).GetValue(siteLane.LaneOutput);
                        siteLane.OverrideColour = col.Color;

                        // A single lane with this flag is enough to turn the user capacity
                        // adjustment flag on for the whole build.
                        if (siteLane.LaneOutput.Capacity_adj_flag == 2)
                        {
                            // Used so that we can show the legend for user defined lane blocking factors
                            showUserSpecifiedCapacityAdjLegend = true;
                        }
                    }

                    #endregion
                }
            }
        }

        /// <summary>
        /// Fills the legend cells with colour swatches and rating text for the current display id.
        /// It puts the legend section back in the document if an earlier build removed it.
        /// </summary>
        private void CreateLegend()
        {
            // Put the legend back after the network layout if it is not part of the document.
            if (sectionLegend.Parent == null)
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && !parent.Blocks.Contains(sectionLegend))
                {
                    parent.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegend);
                }
            }

            // The arrow colour description depends on whether the network's level of service
            // method is delay based.
            runMovDisplayArrowColorDescription.Text = MovementDisplayHelper.GetMovementDisplayArrowColorDescription(Route.Network.isLOSMethodDelayBased, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);

            // The four shared cells carry the blockage classes from None to VeryHigh. Each text
            // maps in the same order to a short-lane rating, from less than certain to greater
            // than likely.
            if ((MovementDisplayInfo.Movementdisplay_id == 27) || (MovementDisplayInfo.Movementdisplay_id == 28)) // Blockage factors
            {
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushLaneBlockageCapacityReductionDisplayColorClass_None");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushLaneBlockageCapacityReductionDisplayColorClass_Low");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushLaneBlockageCapacityReductionDisplayColorClass_High");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushLaneBlockageCapacityReductionDisplayColorClass_VeryHigh");
                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.short_less_than_certain);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.short_between_certain_uncertain);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.short_between_uncertain_likely);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetLaneBlockageCapacityReductionDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSILaneBlockageCapacityReductionDisplayRatings.short_greater_than_likely);

                // Only display id 28 fills the Poor cell, using the user capacity adjustment
                // swatch and text.
                if (MovementDisplayInfo.Movementdisplay_id == 28)
                {
                    // User specified blockage factors
                    PopulateLegendCellWithRectangle(cellLegendPoor, "brushLaneBlockageCapacityReductionDisplayColorClass_UserCapAdj");
                    RunLegendRatingText_Poor.Text = TryFindResource("movementDisplayRatingText_CapacityReduction_UserAdj") as String;
                }
            }
            else
            {
                // All other displays use the six general rating classes, from Excellent to
                // VeryPoor, for both swatch and text.
                PopulateLegendCellWithRectangle(cellLegendExcellent, "brushMovementDisplayColorClass_Excellent");
                PopulateLegendCellWithRectangle(cellLegendVeryGood, "brushMovementDisplayColorClass_VeryGood");
                PopulateLegendCellWithRectangle(cellLegendGood, "brushMovementDisplayColorClass_Good");
                PopulateLegendCellWithRectangle(cellLegendFair, "brushMovementDisplayColorClass_Fair");
                PopulateLegendCellWithRectangle(cellLegendPoor, "brushMovementDisplayColorClass_Poor");
                PopulateLegendCellWithRectangle(cellLegendVeryPoor, "brushMovementDisplayColorClass_VeryPoor");
                RunLegendRatingText_Excellent.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.excellent);
                RunLegendRatingText_VeryGood.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.verygood);
                RunLegendRatingText_Good.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.good);
                RunLegendRatingText_Fair.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.fair);
                RunLegendRatingText_Poor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.poor);
                RunLegendRatingText_VeryPoor.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.verypoor);

                // The continuous cell is emptied for id 3 and filled with the NA swatch for id 32.
                // For any other id it keeps its existing content.
                if (MovementDisplayInfo.Movementdisplay_id == 3)
                {
                    cellLegendContinuous.Blocks.Clear();
                    RunLegendRatingText_ContinuousMov.Text = "";
                }
                else if (MovementDisplayInfo.Movementdisplay_id == 32)
                {
                    PopulateLegendCellWithRectangle(cellLegendContinuous, "brushMovementDisplayColorClass_NA");
                    RunLegendRatingText_ContinuousMov.Text = MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.none);
                }
            }
        }

        /// <summary>
        /// Rebuilds the footnote paragraph from the delay and queue formula notes for the current
        /// display. It reads the network through NetworkLayout, so it must run after
        /// CreateDocumentContent has assigned the new layout.
        /// </summary>
        private void populateLegendFootnotes()
        {
            // Append movement display specific information to the footnote section.

            paragLegendComment.Inlines.Clear();

            // Each note is appended on its own line, so that splitting on newlines below yields
            // one line per note, plus any line breaks inside a note.
            System.Text.StringBuilder sbTextToDisplay = new System.Text.StringBuilder();
            enumSIResourcesMovementDisplays mdrid = (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id;

            sbTextToDisplay.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMDelayFormulaUsed(NetworkLayout.Network, mdrid));
            sbTextToDisplay.AppendLine(MovementDisplayHelper.GetMovementDisplayHCMQueueFormulaUsed(NetworkLayout.Network, mdrid));

            if (sbTextToDisplay.Length > 0)
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && !parent.Blocks.Contains(sectionLegendFootnotes))
                {
                    if (parent.Blocks.Contains(sectionLegend))
                    {
                        parent.Blocks.InsertAfter(FindName("sectionLegend") as Block, sectionLegendFootnotes);
                    }
                    else
                    {
                        parent.Blocks.InsertAfter(FindName("sectionContainer") as Block, sectionLegendFootnotes);
                    }
                }
            }
            else
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && parent.Blocks.Contains(sectionLegendFootnotes))
                {
                    parent.Blocks.Remove(sectionLegendFootnotes);
                }
                return;
            }

            // Records whether at least one non-blank line was written. If both notes are empty,
            // the footnote section is removed below.
            bool textAdded = false;

            // Trim drops leading and trailing blank lines before the split. For example,
            // "A\r\n\r\nB\r\n" trims to "A\r\n\r\nB", splits into "A\r", "\r" and "B", and after
            // cleaning gives A, then a line break, then B, with the empty middle line skipped.
            foreach (String s in sbTextToDisplay.ToString().Trim().Split('\n'))
            {
                String value = s.Replace("\r\n", "").Replace("\r", "").Replace("\n", "");

                if (!String.IsNullOrEmpty(value))
                {
                    // A line break is added only between runs, so the paragraph never starts with
                    // an empty line.
                    if (paragLegendComment.Inlines.Count > 0)
                    {
                        paragLegendComment.Inlines.Add(new LineBreak());
                    }

                    paragLegendComment.Inlines.Add(new Run(value));
                    textAdded = true;
                }
            }

            if (!textAdded)
            {
                FlowDocument parent = sectionContainer.Parent as FlowDocument;
                if (parent != null && parent.Blocks.Contains(sectionLegendFootnotes))
                {
                    parent.Blocks.Remove(sectionLegendFootnotes);
                }
            }

            // FindResource throws if this key is missing, unlike the TryFindResource calls used
            // elsewhere.
            paragLegendComment.FontSize = (double)FindResource("outputReportFontSizeTableContent");
        }

        /// <summary>
        /// The style and brush are looked up with TryFindResource, so a missing key leaves the
        /// rectangle without a style or without a fill instead of throwing.
        /// </summary>
        private void PopulateLegendCellWithRectangle(TableCell cell, string brushResKey)
        {
            cell.Blocks.Clear();
            Rectangle rect = new Rectangle();
            rect.Style = TryFindResource("styleMovementDisplayLegendColourRectangle") as Style;
            rect.Fill = TryFindResource(brushResKey) as Brush;
            PopulateLegendCell(cell, rect);
        }

        /// <summary>
        /// The border is 2 larger than the element in each direction, with 1 unit of padding. For
        /// example, a 20 by 10 swatch gets a 22 by 12 border. It is shown at 22 by 12 but rendered
        /// from a 44 by 24 source, and copies are capped at 22 by 12.
        /// </summary>
        private void PopulateLegendCell(TableCell cell, FrameworkElement element)
        {
            cell.Blocks.Clear();
            Border border = new Border();
            // The width and height are read from the element's own Width and Height, so the swatch
            // style must set both; with NaN sizes, every size derived here would also be NaN.
            border.Width = element.Width + 2;
            border.Height = element.Height + 2;
            border.Padding = new Thickness(1);
            border.Background = Brushes.Transparent;
            border.Child = element;
            Paragraph p = new Paragraph(new BitmappableInlineUIContainer(GenerateLegendImage(border, new Size(border.Width, border.Height), new Size(border.Width * 2, border.Height * 2)))
            {
                BaselineAlignment = BaselineAlignment.Center,
                PreferredCopyMaxWidth = border.Width,
                PreferredCopyMaxHeight = border.Height
            });
            p.TextAlignment = TextAlignment.Center;
            p.Inlines.Add(new Run(""));
            cell.Blocks.Add(p);
        }

        /// <summary>
        /// The element is placed in a Viewbox of the same size, and the Viewbox is measured and
        /// arranged so the element has a laid-out size before it is rendered to a bitmap off
        /// screen. Uniform stretch then scales the larger source down to the display size.
        /// </summary>
        private Image GenerateLegendImage(FrameworkElement element, Size imageSize, Size imageSourceSize)
        {
            Viewbox viewbox = new Viewbox();
            viewbox.Width = element.Width;
            viewbox.Height = element.Height;
            viewbox.Child = element;

            viewbox.Measure(new Size(viewbox.Width, viewbox.Height));
            viewbox.Arrange(new Rect(0, 0, viewbox.Width, viewbox.Height));
            viewbox.UpdateLayout();

            return new Image()
            {
                Width = imageSize.Width,
                Height = imageSize.Height,
                Stretch = Stretch.Uniform,
                Source = element.GetRenderTargetBitmap(imageSourceSize)
            };
        }

        #endregion

        #region Movement display selected by user

        /// <summary>
        /// The movement display that decides lane colours, legend content and footnotes. While it
        /// is null, CreateDocumentContent returns without building a layout.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay),
                                                                                                    typeof(AssignRouteLaneDisplayFlowDoc), new PropertyMetadata((s, e) => ((AssignRouteLaneDisplayFlowDoc)s).OnMovementDisplayInfoChanged(e)));

        /// <summary>
        /// Every change, including a change to null, starts a full rebuild of the document content.
        /// </summary>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

    }
}
