/*
 * Builds a report section that shows the layouts of two network sites joined by a leg pair, labels
 * the traffic flows on each side of the join, and marks the net inflow on that link.
 * CreateDocumentContent clears the old layouts, then places the two site layouts by leg
 * orientation and aligns them so the joined legs meet. It then adds flow labels through
 * AddUIElementToLeg, which can grow a layout's bounds and the report container's top margin.
 * Finally it sizes the diagram for copying. DisplayType makes GetFlow and the leg totals read
 * demand, capacity-constrained arrival or input figures. The inherited MCClass value picks all
 * vehicle classes or a single one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkFlowsFlowDoc.xaml
    /// </summary>
    public partial class NetworkFlowsFlowDoc : BaseNetworkLegConnectionFlowDocument
    {
        /// <summary>
        /// Both scales are 6 as shown. Label transforms divide 3.6 by the chosen scale (0.6 here),
        /// and the layout shift multiplies 16 by it (96 here).
        /// </summary>
        private static double atGradeScale = 6;
        private static double roundaboutScale = 6;

        /// <summary>
        /// These hold the layouts for Leg1's site and Leg2's site. They are created fresh on every
        /// build and released through DisposeLayout before the next build or a network change.
        /// </summary>
        private SiteLayout layout1;
        private SiteLayout layout2;

        /// <summary>
        /// Registered without metadata, so it has no change callback of its own and defaults to the
        /// enum's zero value. It is read only while content is built and while GetFlow runs.
        /// </summary>
        public static DependencyProperty DisplayTypeProperty = DependencyProperty.Register("DisplayType", typeof(enumSINetworkFlowsDisplayType), typeof(NetworkFlowsFlowDoc), null);


        public NetworkFlowsFlowDoc()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Layouts built for the previous network are released before the base class handles the
        /// change.
        /// </summary>
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            DisposeLayout();
            base.NetworkPropertyChanged(e);
        }

        private void DisposeLayout()
        {
            // Any exception from Dispose is swallowed, including the one thrown when the field is
            // still null, so this can run before any layout exists. The field is always cleared.
            try { layout1.Dispose(); } catch { } finally { layout1 = null; }
            try { layout2.Dispose(); } catch { } finally { layout2 = null; }
        }


        protected override void CreateDocumentContent()
        {
            double scale1;
            double scale2;
            SiteLeg site1Leg;
            SiteLeg site2Leg;
            Grid site2Container;
            Boolean legs1ToRightOf2;
            Boolean leg1BelowLeg2;
            Point inflowPosition;

            DisposeLayout();

            // Without both legs, their network sites and both sites' output sets, nothing is built
            // and the containers keep their previous children.
            if (Leg1 is null || Leg2 is null ||
                Leg1.NetworkSite is null || Leg2.NetworkSite is null ||
                Leg2.NetworkSite.SiteOutputset is null || Leg1.NetworkSite.SiteOutputset is null)
            {
                return;
            }

            // Roundabout variants and at-grade sites can be drawn at different scales, and each
            // later label transform divides by its own site's scale.
            scale1 = Leg1.NetworkSite.Site.IsRoundaboutVariant ? roundaboutScale : atGradeScale;
            scale2 = Leg2.NetworkSite.Site.IsRoundaboutVariant ? roundaboutScale : atGradeScale;

            base.CreateDocumentContent();

            // The legs are checked again after the base call. If either is now null, the method
            // stops before the containers are cleared.
            if (Leg1 is null || Leg2 is null)
            {
                return;
            }

            // Removes the single Border child of the report container if there is one.
            // SingleOrDefault throws when there are two or more.
            reportContainer.Children.Remove(reportContainer.Children.OfType<Border>().SingleOrDefault());
            site1container.Children.Clear();
            site2container.Children.Clear();

            // Create site layouts.

            layout1 = SiteLayout.Create(Leg1.NetworkSite.Site, default, null, scale1, true, true, false, true, 1, null, null, 0, 0, 0, true, false, null, false);
            layout2 = SiteLayout.Create(Leg2.NetworkSite.Site, default, null, scale2, true, true, false, true, 1, null, null, 0, 0, 0, true, false, null, false);

            // Single throws if a layout has no leg, or several legs, with the requested
            // orientation.
            site1Leg = layout1.SiteLegs.Single(l => l.Orientation == Leg1.Orientation);
            site2Leg = layout2.SiteLegs.Single(l => l.Orientation == Leg2.Orientation);

            // Highlight site layout connections.

            site1Leg.OverrideColourApproach = Colors.Yellow;
            // Only Leg1's approach and Leg2's exit are coloured. These are the sides that carry
            // the downstream and total-upstream labels below.
            site2Leg.OverrideColourExit = Colors.Yellow;

            // Manage container widths.

            layout1.Width = layout1.Bounds.Width;
            // This width is only the starting value. AddUIElementToLeg resets Width and Height
            // whenever a label widens the layout's bounds.
            layout2.Width = layout2.Bounds.Width;

            // Align layouts.

            layout1.HorizontalAlignment = HorizontalAlignment.Right;    // (stay to right on Resize)
            layout1.VerticalAlignment = VerticalAlignment.Top;
            layout2.HorizontalAlignment = HorizontalAlignment.Left;
            layout2.VerticalAlignment = VerticalAlignment.Top;

            // Layout2 is wrapped in its own grid so the inflow marker can be added beside it and
            // placed by margin in the wrapper's coordinates. This local differs only in letter
            // case from the site2container grid cell.
            site2Container = new Grid();
            site2Container.Children.Add(layout2);

            Panel.SetZIndex(site2Container, 1000);

            // Defaults: the layouts sit side by side, and layout1 goes into site2container.
            legs1ToRightOf2 = true;
            leg1BelowLeg2 = false;
            inflowPosition = default;

            // Arrange layouts.

            if (Leg1.Orientation == Leg2.Orientation)
            {
                if (Leg1.Orientation == enumSILegOrientations.East || Leg1.Orientation == enumSILegOrientations.West)
                {
                    // For matching east or west legs, the second cell moves to row 1, column 0, so
                    // the layouts stack vertically. Which one comes first follows the sites'
                    // network Y positions.
                    legs1ToRightOf2 = false;
                    Grid.SetRow(site2container, 1);
                    Grid.SetColumn(site2container, 0);
                    leg1BelowLeg2 = Leg1.NetworkSite.LayoutY < Leg2.NetworkSite.LayoutY;
                }
                else
                {
                    // For other matching orientations the layouts stay side by side, and the cells
                    // are assigned by comparing the sites' network X positions.
                    leg1BelowLeg2 = Leg1.NetworkSite.LayoutX < Leg2.NetworkSite.LayoutX;
                }
            }
            else if (Leg2.Orientation > enumSILegOrientations.North && Leg2.Orientation < enumSILegOrientations.South &&
                     !(Leg1.Orientation > enumSILegOrientations.North && Leg1.Orientation < enumSILegOrientations.South))
            {
                // Reached when Leg2's orientation lies strictly between North and South in enum
                // order and Leg1's does not.
                leg1BelowLeg2 = false;
            }
            else if ((int)Leg2.Orientation % 4 == 0 && Leg1.Orientation > enumSILegOrientations.South)
            {
                // Reached when Leg2's orientation value is a multiple of 4 and Leg1's comes after
                // South.
                leg1BelowLeg2 = false;
            }
            else if (Leg1.Orientation == enumSILegOrientations.SouthWest && Leg2.Orientation == enumSILegOrientations.NorthWest ||
                     Leg1.Orientation == enumSILegOrientations.SouthEast && Leg2.Orientation == enumSILegOrientations.NorthEast ||
                     Leg1.Orientation == enumSILegOrientations.NorthWest && Leg2.Orientation == enumSILegOrientations.SouthWest ||
                     Leg1.Orientation == enumSILegOrientations.NorthEast && Leg2.Orientation == enumSILegOrientations.SouthEast)
            {
                // Diagonal legs on the same side, one north and one south, are stacked. Leg1's
                // layout goes first when Leg1 is the northern diagonal.
                legs1ToRightOf2 = false;
                Grid.SetRow(site2container, 1);
                Grid.SetColumn(site2container, 0);
                leg1BelowLeg2 = Leg1.Orientation == enumSILegOrientations.NorthWest || Leg1.Orientation == enumSILegOrientations.NorthEast;
            }
            else if (Leg1.Orientation == enumSILegOrientations.North && Leg2.Orientation == enumSILegOrientations.South ||
                     Leg1.Orientation == enumSILegOrientations.South && Leg2.Orientation == enumSILegOrientations.North)
            {
                // A North–South pair is stacked, and Leg1's layout goes first when Leg1 is North.
                legs1ToRightOf2 = false;
                Grid.SetRow(site2container, 1);
                Grid.SetColumn(site2container, 0);
                leg1BelowLeg2 = Leg1.Orientation != enumSILegOrientations.South;
            }
            else
            {
                // All remaining orientation pairs keep the side-by-side arrangement with layout1
                // in site1container.
                leg1BelowLeg2 = true;
            }

            // Despite its name, this flag only decides which grid cell holds which layout. The
            // cell holding layout2's wrapper gets the raised z-index, so layout2 and the inflow
            // marker draw over layout1.
            if (leg1BelowLeg2)
            {
                site1container.Children.Add(layout1);
                site2container.Children.Add(site2Container);
                Panel.SetZIndex(site2container, 1000);
            }
            else
            {
                site1container.Children.Add(site2Container);
                site2container.Children.Add(layout1);
                Panel.SetZIndex(site1container, 1000);
            }

            // Line up the connected legs.

            if (legs1ToRightOf2)
            {
                // Side by side, each connection point is the midpoint of the last segment end of
                // the leg's centre item, taken in report-container coordinates.
                var site1LastSegment = site1Leg.CentreLegItem.SegmentEnds.Last();
                var site2LastSegment = site2Leg.CentreLegItem.SegmentEnds.Last();
                var site1ConnectionPoint = layout1.TranslateToContainer(reportContainer, Geometric.MidPoint(site1LastSegment.InnerPoint, site1LastSegment.OuterPoint));
                var site2ConnectionPoint = layout2.TranslateToContainer(reportContainer, Geometric.MidPoint(site2LastSegment.InnerPoint, site2LastSegment.OuterPoint));

                // The layout whose point is higher is pushed down by the difference. For example,
                // Y values of 120 and 80 give layout2 a top margin of 40.
                if (site1ConnectionPoint.Y > site2ConnectionPoint.Y)
                {
                    layout2.Margin = new Thickness(0, site1ConnectionPoint.Y - site2ConnectionPoint.Y, 0, 0);
                }
                else
                {
                    layout1.Margin = new Thickness(0, site2ConnectionPoint.Y - site1ConnectionPoint.Y, 0, 0);
                }
            }
            else
            {
                // When a leg has no centre item, the last approach item (site 1) or last exit item
                // (site 2) supplies the segment end.
                var site1LegItem = site1Leg.CentreLegItem ?? site1Leg.ApproachLegItems.Last();
                var site1LastSegment = site1LegItem.SegmentEnds.Last();
                var site2LegItem = site2Leg.CentreLegItem ?? site2Leg.ExitLegItems.Last();
                var site2LastSegment = site2LegItem.SegmentEnds.Last();
                var site1ConnectionPoint = layout1.TranslateToContainer(reportContainer, Geometric.MidPoint(site1LastSegment.InnerPoint, site1LastSegment.OuterPoint));
                var site2ConnectionPoint = layout2.TranslateToContainer(reportContainer, Geometric.MidPoint(site2LastSegment.InnerPoint, site2LastSegment.OuterPoint));

                // Stacked layouts are matched on X the same way. The one further left gets a left
                // margin equal to the X difference.
                if (site1ConnectionPoint.X > site2ConnectionPoint.X)
                {
                    layout2.Margin = new Thickness(site1ConnectionPoint.X - site2ConnectionPoint.X, 0, 0, 0);
                }
                else
                {
                    layout1.Margin = new Thickness(site2ConnectionPoint.X - site1ConnectionPoint.X, 0, 0, 0);
                }
            }

            // Extra offset for particular leg pairs, chosen separately for drive-on-left and
            // drive-on-right sites.
            Boolean shiftLayout = Leg1.NetworkSite.Site.Driveonleft
                ? (Leg1.Orientation == enumSILegOrientations.East && Leg2.Orientation == enumSILegOrientations.SouthWest) ||
                  (Leg1.Orientation == enumSILegOrientations.West && (Leg2.Orientation == enumSILegOrientations.NorthEast || Leg2.Orientation == enumSILegOrientations.NorthWest))
                : (Leg1.Orientation == enumSILegOrientations.East || Leg1.Orientation == enumSILegOrientations.West) && Leg2.Orientation == enumSILegOrientations.NorthWest;

            if (shiftLayout)
            {
                // Either way, the shifted layout is the one placed in site1container.
                var shiftedLayout = leg1BelowLeg2 ? layout1 : layout2;
                var shiftedMargin = shiftedLayout.Margin;
                if (legs1ToRightOf2)
                {
                    // With a scale of 6 the shift is 96. Thickness is a struct, so the modified
                    // copy has to be assigned back.
                    shiftedMargin.Top += 16 * scale2;
                }
                else
                {
                    shiftedMargin.Left += 16 * scale2;
                }
                shiftedLayout.Margin = shiftedMargin;
            }

            // These queries are deferred. They run, and call GetFlow with the current DisplayType,
            // each time they are enumerated, so movements1 is evaluated once for its labels and
            // again for its sum.
            IEnumerable<Output_movement_vehicle_od> movements2 = from m in Leg2.NetworkSite.SiteOutputset.Output_movement_vehicle_ods
                                                                 where m.Destination == Leg2.Orientation
                                                                 where GetFlow(m) > 0
                                                                 orderby m.LocalDestinationForSorting
                                                                 select m;
            IEnumerable<Output_movement_vehicle_od> movements1 = from m in Leg1.NetworkSite.SiteOutputset.Output_movement_vehicle_ods
                                                                 where m.Origin == Leg1.Orientation
                                                                 where GetFlow(m) > 0
                                                                 orderby m.LocalDestinationForSorting descending
                                                                 select m;
            // Per-class queries flatten each leg movement into its current-version class records,
            // keep those of MCClass with positive flow, and keep the parent movement order.
            IEnumerable<Output_movement_vehicle_od_mc> movementMCsInFlow1 = from m in Leg1.NetworkSite.SiteOutputset.Output_movement_vehicle_ods
                                                                            where m.Origin == Leg1.Orientation
                                                                            orderby m.LocalDestinationForSorting descending
                                                                            from od_mc in m.CurrentVersionOutputMovementVehicleODMCs
                                                                            where od_mc.MC_class == MCClass
                                                                            where GetFlow(od_mc) > 0
                                                                            select od_mc;
            IEnumerable<Output_movement_vehicle_od_mc> movementMCsInFlow2 = from m in Leg2.NetworkSite.SiteOutputset.Output_movement_vehicle_ods
                                                                            where m.Destination == Leg2.Orientation
                                                                            orderby m.LocalDestinationForSorting descending
                                                                            from od_mc in m.CurrentVersionOutputMovementVehicleODMCs
                                                                            where od_mc.MC_class == MCClass
                                                                            where GetFlow(od_mc) > 0
                                                                            select od_mc;

            // For the Input display type, and when a leg record is missing, both values stay 0, so
            // no inflow marker is added.
            double inflow = 0;
            double outflow = 0;

            // FirstOrDefault yields null when a site has no output leg for that orientation.
            var outputLeg1 = Leg1.NetworkSite.SiteOutputset.SortedOutput_legs.Where(l => l.Orientation == Leg1.Orientation).FirstOrDefault();
            var outputLeg2 = Leg2.NetworkSite.SiteOutputset.SortedOutput_legs.Where(l => l.Orientation == Leg2.Orientation).FirstOrDefault();

            if (MCClass == (int)enumMCClassOptions.MCClassAll)
            {
                if (outputLeg1 is not null && outputLeg2 is not null)
                {
                    if (DisplayType == enumSINetworkFlowsDisplayType.Demand)
                    {
                        inflow = outputLeg1.Net_inflow;
                        outflow = outputLeg2.Exiting_flow;
                    }
                    else if (DisplayType == enumSINetworkFlowsDisplayType.Arrival)
                    {
                        inflow = outputLeg1.Net_inflow_capconstr;
                        outflow = outputLeg2.Exiting_flow_capconstr;
                    }
                }
            }
            else if (outputLeg1 is not null && outputLeg2 is not null)
            {
                var output_leg_mc1 = outputLeg1.CurrentVersionOutputLegMCs.Where(m => m.MC_class == MCClass).FirstOrDefault();
                var output_leg_mc2 = outputLeg2.CurrentVersionOutputLegMCs.Where(m => m.MC_class == MCClass).FirstOrDefault();
                if (output_leg_mc1 is not null && output_leg_mc2 is not null)
                {
                    if (DisplayType == enumSINetworkFlowsDisplayType.Demand)
                    {
                        inflow = output_leg_mc1.Net_inflow;
                        outflow = output_leg_mc2.Exiting_flow;
                    }
                    else if (DisplayType == enumSINetworkFlowsDisplayType.Arrival)
                    {
                        inflow = output_leg_mc1.Net_inflow_capconstr;
                        outflow = output_leg_mc2.Exiting_flow_capconstr;
                    }
                }
            }

            // The inflow is rounded before any test, so for example 0.4 becomes 0 and counts as no
            // inflow.
            inflow = Math.Round(inflow);

            // Room for the inflow marker is made only when the legs differ in orientation. With
            // matching orientations the cell margin is left as it was.
            if (Leg1.Orientation != Leg2.Orientation)
            {
                if (Math.Abs(inflow) > 0)
                {
                    if (legs1ToRightOf2)
                    {
                        if (leg1BelowLeg2)
                        {
                            site1container.Margin = new Thickness(0, 0, 60, 0);
                        }
                    }
                    else
                    {
                        // Stacked layouts get a 60-unit bottom margin, positive or negative
                        // depending on which layout comes first.
                        site1container.Margin = new Thickness(0, 0, 0, leg1BelowLeg2 ? 60 : -60);
                    }
                }
                else
                {
                    // Clears any marker space left from an earlier build.
                    site1container.Margin = new Thickness(0, 0, 0, 0);
                }
            }

            // Upstream labels

            if (MCClass == (int)enumMCClassOptions.MCClassAll)
            {
                // Each movement ending at Leg2 gets a label on the approach of the leg it starts
                // from in layout2.
                foreach (var movement in movements2)
                {
                    var upstream = new Border()
                    {
                        BorderBrush = Brushes.Black,
                        Background = Brushes.White,
                        BorderThickness = new Thickness(0.3),
                        Padding = new Thickness(1),
                        Name = "upstream_allMC0",
                    };

                    // Origin is fixed to North, so only LocalDestination sets the arrow drawn.
                    // InvertText is set for origins after East up to and including West in enum
                    // order. The transform divides 3.6 by the site scale, so the label keeps a
                    // similar on-screen size whatever the scale.
                    var text = new MovementText()
                    {
                        Origin = (int)enumSILegOrientations.North,
                        LocalDestination = (int)movement.LocalDestination,
                        DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                        Text = Math.Round(GetFlow(movement)).ToString(),
                        InvertText = movement.Origin > enumSILegOrientations.East && movement.Origin <= enumSILegOrientations.West,
                        FontSize = 9,
                        LayoutTransform = new ScaleTransform(3.6 / scale2, 3.6 / scale2)
                    };

                    upstream.Child = text;
                    // Placed on the approach side at the far end of the lane's segments (front is
                    // false).
                    AddUIElementToLeg(layout2, upstream, movement.Origin, true, false);
                }
            }
            else
            {
                foreach (var movement in movementMCsInFlow2)
                {
                    var upstream = new Border()
                    {
                        BorderBrush = Brushes.Black,
                        Background = Brushes.White,
                        BorderThickness = new Thickness(0.3),
                        Padding = new Thickness(1),
                        Name = "upstream0",
                    };

                    var text = new MovementText()
                    {
                        Origin = (int)enumSILegOrientations.North,
                        LocalDestination = (int)movement.LocalDestination,
                        DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                        Text = Math.Round(GetFlow(movement)).ToString(),
                        InvertText = movement.Output_movement_vehicle_od.Origin > enumSILegOrientations.East && movement.Output_movement_vehicle_od.Origin <= enumSILegOrientations.West,
                        FontSize = 9,
                        LayoutTransform = new ScaleTransform(3.6 / scale2, 3.6 / scale2)
                    };

                    upstream.Child = text;
                    // Per-class records take their origin from the parent movement.
                    AddUIElementToLeg(layout2, upstream, movement.Output_movement_vehicle_od.Origin, true, false);
                }
            }

            var totalUpstreamBorder = new Border()
            {
                BorderBrush = Brushes.Black,
                Background = Brushes.White,
                BorderThickness = new Thickness(0.3),
                Padding = new Thickness(1),
                Name = "totalUpstream"
            };
            // The total shows the leg-level exiting flow, not the sum of the labels above it.
            var textTotalUpstream = new MovementText()
            {
                Origin = (int)enumSILegOrientations.South,
                LocalDestination = (int)enumSILegOrientations.South,
                DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                OrientationOffset = 0,
                Text = Math.Round(outflow).ToString(),
                InvertText = Leg2.Orientation > enumSILegOrientations.East && Leg2.Orientation <= enumSILegOrientations.West,
                FontSize = 9,
                LayoutTransform = new ScaleTransform(3.6 / scale2, 3.6 / scale2)
            };

            totalUpstreamBorder.Child = textTotalUpstream;
            // Attached to the exit side of Leg2 in layout2.
            AddUIElementToLeg(layout2, totalUpstreamBorder, Leg2.Orientation, false, false);

            // Downstream labels
            var downstreamBorder = new Border()
            {
                BorderBrush = Brushes.Black,
                Background = Brushes.White,
                BorderThickness = new Thickness(0.3),
                Padding = new Thickness(1),
                Name = "downstream"
            };
            // The whole row is scaled as one, so the individual texts below carry no transform of
            // their own.
            var downstreamContainer = new StackPanel() { Orientation = Orientation.Horizontal, LayoutTransform = new ScaleTransform(3.6 / scale1, 3.6 / scale1) };

            // Reversing the descending order lists the movements in ascending sort order from left
            // to right.
            movementMCsInFlow1 = movementMCsInFlow1.Reverse();
            movements1 = movements1.Reverse();
            downstreamBorder.Child = downstreamContainer;

            if (MCClass == (int)enumMCClassOptions.MCClassAll)
            {
                foreach (var movement in movements1)
                {
                    downstreamContainer.Children.Add(new MovementText()
                    {
                        Origin = (int)enumSILegOrientations.North,
                        LocalDestination = (int)movement.LocalDestination,
                        DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                        Text = Math.Round(GetFlow(movement)).ToString(),
                        InvertText = Leg1.Orientation > enumSILegOrientations.East && Leg1.Orientation <= enumSILegOrientations.West,
                        FontSize = 9,
                    });
                }
            }
            else
            {
                foreach (var movement in movementMCsInFlow1)
                {
                    downstreamContainer.Children.Add(new MovementText()
                    {
                        Origin = (int)enumSILegOrientations.North,
                        LocalDestination = (int)movement.LocalDestination,
                        DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                        Text = Math.Round(GetFlow(movement)).ToString(),
                        InvertText = Leg1.Orientation > enumSILegOrientations.East && Leg1.Orientation <= enumSILegOrientations.West,
                        FontSize = 9,
                    });
                }
            }

            // Front is true, so the row sits at the first usable segment end of Leg1's approach
            // lane.
            AddUIElementToLeg(layout1, downstreamBorder, Leg1.Orientation, true, true);

            var totalDownstreamBorder = new Border()
            {
                BorderBrush = Brushes.Black,
                Background = Brushes.White,
                BorderThickness = new Thickness(0.3),
                Padding = new Thickness(1),
                Name = "totalDownstream"
            };

            // The label flows are summed before rounding. For example, two flows of 10.4 show as
            // 10 and 10, while the total shows 21.
            var totalDownstream = MCClass == (int)enumMCClassOptions.MCClassAll
                ? movements1.Sum(m => GetFlow(m))
                : movementMCsInFlow1.Sum(m => GetFlow(m));

            var textTotalDownstream = new MovementText()
            {
                Origin = (int)enumSILegOrientations.North,
                LocalDestination = (int)enumSILegOrientations.South,
                DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                Text = Math.Round(totalDownstream).ToString(),
                InvertText = Leg1.Orientation > enumSILegOrientations.East && Leg1.Orientation <= enumSILegOrientations.West,
                FontSize = 9,
                LayoutTransform = new ScaleTransform(3.6 / scale1, 3.6 / scale1)
            };

            totalDownstreamBorder.Child = textTotalDownstream;
            // Placed at the back end of the same approach lane as the row of movement labels.
            AddUIElementToLeg(layout1, totalDownstreamBorder, Leg1.Orientation, true, false);

            // Net inflow marker

            var inflowTransform = new TransformGroup();
            // The marker is left- and top-aligned in the wrapper grid so that its margin acts as
            // an absolute position.
            var inflowBorder = new Border()
            {
                BorderBrush = Brushes.Black,
                Background = Brushes.White,
                BorderThickness = new Thickness(1.8),
                Padding = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                RenderTransform = inflowTransform,
                Name = "inflow"
            };
            Panel.SetZIndex(inflowBorder, 1000);

            // The anchor is the outer point of Leg2's last segment end, moved 3.5 units outward
            // and 2 units toward the exit side.
            var inflowAnchor = site2Leg.LegItems.Last().SegmentEnds.Last().OuterPoint + 3.5 * site2Leg.UnitVectors.Outwards + 2 * site2Leg.UnitVectors.TowardsExit;
            if (legs1ToRightOf2)
            {
                // The margin already applied to layout2 along the alignment axis is added so the
                // marker follows the shifted layout.
                inflowPosition = layout2.TranslateToContainer(site2Container, inflowAnchor) + new Vector(0, layout2.Margin.Top);
            }
            else
            {
                inflowPosition = layout2.TranslateToContainer(site2Container, inflowAnchor) + new Vector(layout2.Margin.Left, 0);
            }
            inflowBorder.Margin = new Thickness(inflowPosition.X, inflowPosition.Y, 0, 0);

            // Each step is 45°, so ±2 is a quarter turn and +4 a half turn. For example, value 2
            // on a drive-on-right site gives 2+2+4=8, which becomes 0. On a drive-on-left site it
            // gives 4.
            var inflowDirection = (int)Leg2.Orientation + (layout1.DriveOnLeft ? -2 : 2);
            inflowDirection += 4;
            inflowDirection %= 8;
            // Kept as a guard so the result always falls in 0 to 7.
            if (inflowDirection < 0)
            {
                inflowDirection += 8;
            }

            // A negative inflow flips the arrow origin to South, while the text shows the absolute
            // value.
            inflowBorder.Child = new MovementText()
            {
                Origin = inflow > 0 ? (int)enumSILegOrientations.North : (int)enumSILegOrientations.South,
                LocalDestination = (int)enumSILegOrientations.South,
                DriveOnLeft = Leg1.NetworkSite.Site.Driveonleft,
                Text = Math.Round(Math.Abs(inflow)).ToString(),
                InvertText = inflowDirection > 2 && inflowDirection <= 6,
                FontSize = 9,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                LayoutTransform = new TransformGroup() { Children = new TransformCollection() { new ScaleTransform(4, 4) } },
                Foreground = Brushes.DarkOrange,
                Fill = Brushes.DarkOrange
            };

            // A zero inflow adds no marker, although the transform below is still built.
            if (Math.Abs(inflow) > 0)
            {
                site2Container.Children.Add(inflowBorder);
            }

            if (Leg1.NetworkSite.Site.Driveonleft)
            {
                // Drive-on-left sites get this position-reference transform ahead of the rotation.
                inflowTransform.Children.Add(new PositionReferenceTransformHelper(inflowBorder, HorizontalAlignment.Right, VerticalAlignment.Top).Value);
            }
            inflowTransform.Children.Add(new RotateTransform(-45 * inflowDirection));

            // Size for copying

            var diagram = (BitmappableInlineUIContainer)FindName("diagramContainer");
            // Measuring with 1000×1000 of available space gives the desired size, which is stored
            // as the preferred size when the diagram is copied.
            diagram.ContentVisual.Measure(new Size(1000, 1000));
            diagram.PreferredCopyWidth = diagram.ContentVisual.DesiredSize.Width;
            diagram.PreferredCopyHeight = diagram.ContentVisual.DesiredSize.Height;
        }

        public enumSINetworkFlowsDisplayType DisplayType
        {
            get { return (enumSINetworkFlowsDisplayType)GetValue(DisplayTypeProperty); }
            set { SetValue(DisplayTypeProperty, value); }
        }

        private double GetFlow(Output_movement_vehicle_od movement)
        {
            // Demand reads the unconstrained total, Arrival the capacity-constrained total and
            // Input the linked input volume. Any other value throws.
            return DisplayType switch
            {
                enumSINetworkFlowsDisplayType.Demand => movement.Flow_total,
                enumSINetworkFlowsDisplayType.Arrival => movement.Flow_total_capconstr,
                enumSINetworkFlowsDisplayType.Input => movement.MovVehOD.Total_volume,
                _ => throw new Exception("Invalid Network Flows display type"),
            };
        }

        private double GetFlow(Output_movement_vehicle_od_mc movement_mc)
        {
            // Same mapping as above, for a single vehicle-class record.
            return DisplayType switch
            {
                enumSINetworkFlowsDisplayType.Demand => movement_mc.Flow,
                enumSINetworkFlowsDisplayType.Arrival => movement_mc.Flow_capconstr,
                enumSINetworkFlowsDisplayType.Input => movement_mc.MovVehODMC.Volume,
                _ => throw new Exception("Invalid Network Flows display type"),
            };
        }

        /// <summary>
        /// Places an element on a leg of the given layout and rotates it to the leg direction. It
        /// then widens the layout's bounds, and if needed the report container's top margin, so the
        /// element is not clipped. ApproachSide picks the first lane rather than the last, and
        /// front picks the first usable segment end rather than the last.
        /// </summary>
        private void AddUIElementToLeg(SiteLayout layout, FrameworkElement element, enumSILegOrientations legOrientation, Boolean approachSide, Boolean front)
        {
            Point anchor;

            Panel.SetZIndex(element, 10000);
            // C# remainder keeps the sign, so negative values get 8 added. For example, -1 becomes
            // 7 and 9 becomes 1.
            legOrientation = (enumSILegOrientations)((int)legOrientation % 8);
            if ((int)legOrientation < 0)
            {
                legOrientation = (enumSILegOrientations)((int)legOrientation + 8);
            }

            // Throws if the layout has no leg, or several legs, with this orientation.
            var leg = layout.SiteLegs.Single(l => l.Orientation == legOrientation);

            if (approachSide)
            {
                // First lies in the approach-side lane list and throws if the leg has no SiteLane.
                SiteLegItem lane = leg.LegItems.OfType<SiteLane>().First();
                // Segment ends whose inner or outer point is still the default point are skipped.
                // First or Last throws if none remain.
                var segmentEnd = front ? lane.SegmentEnds.First(se => se.InnerPoint != default && se.OuterPoint != default)
                                       : lane.SegmentEnds.Last(se => se.InnerPoint != default && se.OuterPoint != default);
                // An approach lane uses its outer point and any other lane its inner point. The
                // anchor then moves 2 units toward the approach side.
                anchor = lane.LegItemType == enumSILegItemTypes.Approach ? segmentEnd.OuterPoint : segmentEnd.InnerPoint;
                anchor += 2 * leg.UnitVectors.TowardsApproach;
            }
            else
            {
                SiteLegItem lane = leg.LegItems.OfType<SiteLane>().Last();
                var segmentEnd = front ? lane.SegmentEnds.First(se => se.InnerPoint != default && se.OuterPoint != default)
                                       : lane.SegmentEnds.Last(se => se.InnerPoint != default && se.OuterPoint != default);
                anchor = lane.LegItemType == enumSILegItemTypes.Exit ? segmentEnd.OuterPoint : segmentEnd.InnerPoint;
                anchor += 2 * leg.UnitVectors.TowardsExit;
            }

            Canvas.SetLeft(element, anchor.X);
            Canvas.SetTop(element, anchor.Y);
            layout.Children.Add(element);
            // Measuring gives DesiredSize, which the bounds calculation below needs before any
            // layout pass has run.
            element.Measure(new Size(300, 300));

            var transformGroup = new TransformGroup();
            var positionReference = new PositionReferenceTransformHelper(element, HorizontalAlignment.Left, VerticalAlignment.Top);
            if (!front)
            {
                // Back-end labels hang from their bottom edge.
                positionReference.VerticalAlignment = VerticalAlignment.Bottom;
            }
            // Right-edge reference is used for approach labels on drive-on-left sites and for exit
            // labels on drive-on-right sites.
            if (layout.DriveOnLeft ^ !approachSide)
            {
                positionReference.HorizontalAlignment = HorizontalAlignment.Right;
            }

            transformGroup.Children.Add(positionReference.Value);
            // Rotates by -45° for each orientation step, matching the leg direction.
            transformGroup.Children.Add(new RotateTransform((-45 * (double)legOrientation)));
            element.RenderTransform = transformGroup;

            // The rotated label rectangle, moved to the anchor, is in layout units.
            var boundsInElementCoords = element.RenderTransform.TransformBounds(new Rect(0, 0, element.DesiredSize.Width, element.DesiredSize.Height));
            boundsInElementCoords.Offset(anchor.X, anchor.Y);
            // Multiplying by Scale converts to bounds units. For example, at scale 6 the rectangle
            // (10,20,5,3) becomes (60,120,30,18).
            var boundsInLayout = new Rect(boundsInElementCoords.Left * layout.Scale, boundsInElementCoords.Top * layout.Scale, boundsInElementCoords.Width * layout.Scale, boundsInElementCoords.Height* layout.Scale);
            // Rect is a struct, so layout.Bounds keeps its old value until it is assigned back,
            // and the comparisons below use the pre-union top.
            var layoutBounds = layout.Bounds;
            if (!layoutBounds.Contains(boundsInLayout))
            {
                layoutBounds.Union(boundsInLayout);
                // Diff is how far the union moved the top upward. The layout's top margin is
                // reduced by that amount.
                var diff = Math.Max(0, layout.Bounds.Top - layoutBounds.Top);
                layout.Margin = new Thickness(layout.Margin.Left, layout.Margin.Top - diff, layout.Margin.Right, layout.Margin.Bottom);
            }

            if (layoutBounds.Top < layout.Bounds.Top)
            {
                var containerMargin = reportContainer.Margin;
                // Keeps the larger of the current top margin and the growth converted back to
                // layout units.
                containerMargin.Top = Math.Max(containerMargin.Top, (layout.Bounds.Top - layoutBounds.Top) / layout.Scale);
                reportContainer.Margin = containerMargin;
            }

            // The first child of the layout's transform group is replaced so the new bounds origin
            // maps to the layout's own origin. The cast and index need a TransformGroup with at
            // least one child.
            layout.Bounds = layoutBounds;
            ((TransformGroup)layout.RenderTransform).Children[0] = new TranslateTransform(-layout.Bounds.X / layout.Scale, -layout.Bounds.Y / layout.Scale);

            // Width and height follow the grown bounds so the containing grid reserves space for
            // the labels.
            layout.Width = layout.Bounds.Width;
            layout.Height = layout.Bounds.Height;
        }
    }
}
