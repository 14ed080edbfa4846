/*
 * Builds the arrow shape for one lane of a road leg in a WPF multi-binding: a triangular head
 * joined to a thin shaft, then scaled, turned and placed on a Canvas. Convert reads the lane, a
 * Path and two selector controls from the bound values and cuts the leg's sorted items down to the
 * lanes it will walk. It then walks those lanes in order, tracking whether an arm is open and how
 * many lanes lie before. The first lane that qualifies ends the walk: its geometry is returned,
 * and the Path's Canvas left and top are set along the way. Otherwise a second pass over the leg
 * updates local counters and looks up a ScrollViewer, and Convert returns Binding.DoNothing, which
 * is also the result for a missing leg or any exception.
 */
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AlroVex.SI.UI.Classes;

/// <summary>
/// Has no fields: every local, both geometries included, is rebuilt on each Convert call, so one
/// instance can serve many bindings.
/// </summary>
public class OverflowArrowScaleAndAngleConvertor : IMultiValueConverter
{	public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {			try
        {				var lane = values[1] as Lane;
						// The bound values are read by position: index 1 is the Lane, 3 the Path
						// that gets placed, and 4 and 5 the two selector controls. The as casts
						// give null on a type mismatch, and an array shorter than six throws
						// inside the try, which ends in DoNothing.
						var path = values[3] as System.Windows.Shapes.Path;
						var legitemselector = values[4] as Controls.LegItemSelector;
						var legitemselector2 = values[5] as Controls.LegItemSelector2;
						int moveymove = 0;

			            var ticketTip = new System.Collections.Generic.List<System.Tuple<int, int>>();

			            // sortedlegitems is cut down step by step to the lanes the drawing walk
			            // visits. cutlegitems collects the single- or double-display lanes taken
			            // out of it. cutlegitems2 keeps the islands and lanes, less the later
			            // islands with those displays, and supplies countdistpox and the
			            // first-entry comparisons.
			            System.Collections.Generic.List<Leg_item> sortedlegitems = new();
			            System.Collections.Generic.List<Leg_item> cutlegitems = new();
			            System.Collections.Generic.List<Leg_item> cutlegitems2 = new();

			            System.Windows.Controls.ScrollViewer scr = null;

			            int numberofisldofarmw = 0;
			            int counttotheright = 0;
			            int countdistpox = 0;
			            // moveright is never assigned, so it stays 0 wherever it is read.
			            double moveright = 0.00;
			            double exactAlignment = 0.00;

                        // Layout constants: SubtractDistPox drives the island offsets (25, 25/3 ≈
                        // 8.33, 25/1.5 ≈ 16.67), and AWidthDist with AWidth drives the
                        // dist_first_last steps (78.62 - 10 = 68.62).
                        double SubtractDistPox = 25;
                        double AWidthDist = 78.62;
                        double AWidth = 10;

			            // dist_first_last and numberofisldofarmw stay 0 until after the drawing
			            // walk, so inside the walk searchedWidth depends only on exactAlignment.
			            double dist_first_last = 0.00;
			            double searchedWidth;
			            double moverightamount = 0.00;
			            PathGeometry Triangle;
			            PathGeometry Line;
			            Leg_item legitemprevpo = null;
			            Leg_item legitemprevpo2 = null;
			            Leg_item legitemnextpo = null;
			            bool isArm = false;
			            int numOfArms = 0;
			            int startPositionIsland = -1;
			            int startPositionApproach = -1;


			            // Arrowhead outline from the apex (3,0) to the base corners (6,8) and
			            // (0,8), 6 wide and 8 tall; the last segment returns to the apex, which
			            // shuts the outline even though IsClosed is false.
			            Triangle = new PathGeometry
			            {
				            Figures = new PathFigureCollection
				            {
					            new PathFigure
					            {
						            StartPoint = new System.Windows.Point(3, 0),
						            Segments = new PathSegmentCollection
						            {
							            new LineSegment { Point = new System.Windows.Point(6, 8) },
							            new LineSegment { Point = new System.Windows.Point(0, 8) },
							            new LineSegment { Point = new System.Windows.Point(3, 0) }
						            },
						            IsClosed = false
					            }
				            }
			            };
						// Shaft outline about two units wide, running from y = 8, where the head's
						// base sits, down to about y = 37.57; its lower half is offset sideways by
						// about 0.01.
						Line = new PathGeometry
						{
							Figures = new PathFigureCollection
							{
								new PathFigure
								{
									StartPoint = new System.Windows.Point(3.98932, 8),
									Segments = new PathSegmentCollection
									{
										new LineSegment { Point = new System.Windows.Point(3.98932, 24.8409)},
										new LineSegment { Point = new System.Windows.Point(3.99982, 24.8409)},
										new LineSegment { Point = new System.Windows.Point(3.99982, 37.5667)},
										new LineSegment { Point = new System.Windows.Point(1.99982, 37.5667)},
										new LineSegment { Point = new System.Windows.Point(1.99982, 32.7536)},
										new LineSegment { Point = new System.Windows.Point(1.98932, 32.7536)},
										new LineSegment { Point = new System.Windows.Point(1.98932, 8) }
									},
									IsClosed = false
								}
							}
						};

						int legitemnumber = 0;
						int numofislands = 0;
						int count = 0;

			            // Without a leg there is nothing to lay out; DoNothing leaves the target
			            // property at its current value.
			            if (lane.Leg == null)
				            return System.Windows.Data.Binding.DoNothing;


						// Both lists start from the leg's items in sorted order, keeping only
						// islands and lanes; from here each list is filtered on its own.
						sortedlegitems = lane.Leg.SortedLegItems.Where(l => l.IsIsland || l.IsLane).ToList();
						cutlegitems2 = lane.Leg.SortedLegItems.Where(l => l.IsIsland || l.IsLane).ToList();

						// All drawing happens inside this block. Without a selector attached to a
						// parent, control goes on to the pass below, which ends in DoNothing.
						if ((legitemselector != null) && (legitemselector.Parent != null))
                        {
							// Scans forward past lanes and stops at the first island whose lane is
							// of Type 2 or 3 or whose display is Ambivalent. startPositionIsland
							// ends as the index of the last island passed before that stop, or -1
							// if none.
							for (int i = 0; i < sortedlegitems.Count; i++)
							{
								var s = sortedlegitems[i];
								if (s.IsLane)
									continue;
								if ((s.IsLane == false) && (s.Lane.Type == 2 || s.Lane.Type == 3 || s.DisplayType == enumSILegItemDisplayTypes.Ambivalent))
									break;
								startPositionIsland = s.IsIsland ? i : -1;
							}

							// Scans backward and goes no further than index 1, since index 0 is
							// never visited; it stops at the same kind of island.
							// startPositionApproach is the index of the last item passed if that
							// item was a lane, otherwise -1.
							for (int i = sortedlegitems.Count - 1; i > 0; i--)
							{
								var s = sortedlegitems[i];
								if ((s.IsLane == false) && (s.Lane.Type == 3 || s.Lane.Type == 2 || s.DisplayType == enumSILegItemDisplayTypes.Ambivalent))
									break;
								startPositionApproach = s.IsLane ? i : -1;
							}

							// Each island with a single- or double-type display is dropped from
							// cutlegitems2, except the first item, where legitemprevpo2 is still
							// null. After the loop legitemprevpo2 holds the last island-or-lane
							// item, whose Position later feeds normaldistpox and the island
							// offsets.
							foreach (Leg_item eliminated in sortedlegitems)
							{
								if (legitemprevpo2 != null)
								{
									if ((eliminated.DisplayType == enumSILegItemDisplayTypes.Single
										 || eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleEntry
										 || eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleExit
										 || eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleBoth) && eliminated.IsIsland == true)
									{
										cutlegitems2.Remove(eliminated);
									}
								}
								legitemprevpo2 = eliminated;
							}

                            // From here sortedlegitems loses, in turn, its islands, the non-lane
                            // items with single- or double-type displays, and the non-lane
                            // FinalDuckIn and FinalDuckOut items.
                            var t = from s in lane.Leg.SortedLegItems
                                    where s.IsIsland
                                    select s;
                            sortedlegitems = sortedlegitems.Where(s => !t.Contains(s)).ToList();

							var stoeractive = from s in lane.Leg.SortedLegItems
											  where (s.IsLane == false) && (s.DisplayType == enumSILegItemDisplayTypes.Single
															 || s.DisplayType == enumSILegItemDisplayTypes.DoubleEntry
															 || s.DisplayType == enumSILegItemDisplayTypes.DoubleExit
															 || s.DisplayType == enumSILegItemDisplayTypes.DoubleBoth)
											  select s;
							sortedlegitems = sortedlegitems.Where(s => !stoeractive.Contains(s)).ToList();

							var runwayin = from s in lane.Leg.SortedLegItems
										   where (s.IsLane == false) && (s.DisplayType == enumSILegItemDisplayTypes.FinalDuckIn
														  || s.DisplayType == enumSILegItemDisplayTypes.FinalDuckOut)
										   select s;
							sortedlegitems = sortedlegitems.Where(s => !runwayin.Contains(s)).ToList();
							// Counts the lanes with a single- or double-type display, then checks
							// only the first giveme2 positions and copies the matches into
							// cutlegitems. For example, [B Single, A plain] gives giveme2 = 1, and
							// B is collected.
							int giveme = 0;
							int giveme2 = 0;
							while (giveme < sortedlegitems.Count)
							{
								if ((sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.Single
										 || sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.DoubleEntry
										 || sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.DoubleExit
										 || sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.DoubleBoth) && sortedlegitems[giveme].IsLane == true)
								{
									giveme2++;
								}
								giveme++;
							}
							if (giveme2 > 0)
							{
								giveme = 0;
								while (giveme < giveme2)
								{
									if ((sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.Single
									 || sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.DoubleEntry
									 || sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.DoubleExit
									 || sortedlegitems[giveme].DisplayType == enumSILegItemDisplayTypes.DoubleBoth) && sortedlegitems[giveme].IsLane == true)
									{
										cutlegitems.Add(sortedlegitems[giveme]);
									}
									giveme++;
								}
							}

							// Removing the collected lanes means a lane collected here is never
							// drawn by the walk.
							sortedlegitems.RemoveAll(x => cutlegitems.Contains(x));

							count = sortedlegitems.Count(l => l.IsLane);
							// counter2 counts FinalDuckOut items on lanes that are not approach
							// lanes. When there is exactly one, the walk skips every item of the
							// bound lane.
							int counter2 = 0;
							foreach (var z in sortedlegitems)
							{
								if (z.DisplayType == enumSILegItemDisplayTypes.FinalDuckOut)
								{
									if (z.Lane.IsApproachLane == false)
										counter2++;
								}
							}

							foreach (var eliminated in sortedlegitems)
							{
								if (legitemprevpo != null)
								{
									if ((eliminated.DisplayType == enumSILegItemDisplayTypes.Single
										 || eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleEntry
										 || eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleExit
										 || eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleBoth) && eliminated.IsIsland == false)
									{
										switch (lane.Leg_item.DisplayType)
										{
											case enumSILegItemDisplayTypes.Island:
											case enumSILegItemDisplayTypes.DoubleEntry:
											case enumSILegItemDisplayTypes.DoubleExit:
											case enumSILegItemDisplayTypes.Single:
												numOfArms = 0;
												break;
										}
									}
								}
								legitemprevpo = eliminated;
							}

                            // Next the non-lane Runway items and, once more, all islands are
                            // removed, so only items that are lanes and not islands remain.
                            var runway = from s in lane.Leg.SortedLegItems
                                         where (s.IsLane == false) && (s.DisplayType == enumSILegItemDisplayTypes.Runway)
                                         select s;
                            sortedlegitems = sortedlegitems.Where(s => !runway.Contains(s)).ToList();


                            var outter = from s in lane.Leg.SortedLegItems
                                         where s.IsIsland
                                         select s;

                            sortedlegitems = sortedlegitems.Where(s => !outter.Contains(s)).ToList();

							// numofislands counts the remaining items with an Island, DoubleEntry,
							// DoubleExit or Single display. When it is above 1 it is subtracted
							// from normaldistpox; for example, 3 such items take 3 off.
							int stopper = 0;
							while (stopper < sortedlegitems.Count)
							{
								switch (sortedlegitems[stopper].DisplayType)
								{
									case enumSILegItemDisplayTypes.Island:
									case enumSILegItemDisplayTypes.DoubleEntry:
									case enumSILegItemDisplayTypes.DoubleExit:
									case enumSILegItemDisplayTypes.Single:
										numofislands++;
										break;
								}
								stopper++;
							}

							int legitemprevcounter = 0;

							foreach (var eliminated in sortedlegitems)
							{
								if (legitemprevcounter > 0)
								{
									if (eliminated.DisplayType == enumSILegItemDisplayTypes.Single 
										|| eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleEntry 
										|| eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleExit 
										|| eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleBoth)
									{
										if (eliminated.Position == lane.Leg_item.Position - 1)
											break;
									}
								}
								legitemprevcounter++;
							}

							foreach (var eliminated in sortedlegitems)
							{
								if (legitemprevpo != null)
								{
									if (eliminated.DisplayType == enumSILegItemDisplayTypes.Single 
										|| eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleEntry 
										|| eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleExit 
										|| eliminated.DisplayType == enumSILegItemDisplayTypes.DoubleBoth)
									{
										if (eliminated.Position == lane.Leg_item.Position + 1)
											break;
									}
								}
								legitemprevpo = eliminated;
							}

							// countdistpox is the size of cutlegitems2 after the island removals.
							// For example, a leg of two Single islands and four lanes keeps the
							// first island only, which gives 5.
							countdistpox = Enumerable.Count(cutlegitems2);

							// A slip lane on an Island leg item starts 4 further right; with the 4
							// from currentsize below, that is 8 in total.
							if ((lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Island) && (lane.IsSlipLane == true))
								moverightamount += 4;

							// Walks the remaining lanes in order. The first lane reached while no
							// arm is open, and that is not a FinalDuckOut, produces the result.
							// Each lane passed before it raises counttotheright, and each item
							// passed opens or closes an arm according to its display.
							foreach (var spt in sortedlegitems)
							{
								if ((counter2 == 1) && (spt.Lane == lane))
									continue;
								if (spt.IsLane && !isArm && spt.DisplayType != enumSILegItemDisplayTypes.FinalDuckOut)
								{		
									// The shaft grows 0.1 longer per lane passed: none gives 0.4,
									// one gives 0.5, and three give 0.7.
									exactAlignment = 0.5 + 0.1 * (counttotheright - 1);
									// With three lanes passed this is 29.5667*0.7 + 10*0.1 ≈
									// 21.70.
									searchedWidth = 29.5667 * exactAlignment + AWidth * (exactAlignment - 0.6) + numberofisldofarmw * 10 + dist_first_last;
									// The tilt stays at 20 degrees for short shafts. Above 0.6 it
									// becomes asin(moveright / searchedWidth) in degrees, which is
									// 0 because moveright is 0.
									double angle = 20;

									if (exactAlignment > 0.6)
                                    {
										angle = Math.Asin(moveright / searchedWidth) * 180.0f / Math.PI;
									}

									// The arrow is the union of head and shaft. Only the shaft is
									// scaled, to half width and exactAlignment height, about the
									// point at half the Path's width and its full height. The
									// whole shape is then turned by 90 + angle degrees about (half
									// width, 18.78335), so the 20-degree default gives 110.
									CombinedGeometry animation1 = new CombinedGeometry();
									animation1.Geometry1 = Triangle;
									animation1.Geometry2 = Line;
									animation1.Geometry2.Transform = new TransformGroup { Children = { new ScaleTransform(0.50, exactAlignment, path.Width / 2, path.Height) } };
									animation1.GeometryCombineMode = GeometryCombineMode.Union;
									animation1.Transform = new RotateTransform(90 + angle, path.Width / 2, 18.78335);
									// Slip lanes are moved a further 4 units right.
									int currentsize = (lane.IsSlipLane) ? +4 : +0;
									if (path != null)
                                    {
										double leftpos = 0.00;
										// With a visible horizontal scrollbar the island terms are
										// left out and the offset moves only 15 left per open arm.
										if ((scr != null) && (scr.ComputedHorizontalScrollBarVisibility == System.Windows.Visibility.Visible))
										{
											leftpos = -15f * ((numOfArms > 0) ? numOfArms : 0.0) + moverightamount + currentsize;
										}
										else
										{
											// legitemnumber is still 0 here, so cutlegitems2[0] is
											// the entry compared below.
											int legitemnumberi = (legitemnumber != -1) ? legitemnumber : 0;
											// Base offset of 9 units per counted item beyond the
											// open arms and the last item's Position. For example,
											// countdistpox 5, one arm and Position 2 give
											// 9*(5-1-2) = 18, less numofislands when that is above
											// 1.
											double normaldistpox = 9 * (countdistpox - numOfArms - legitemprevpo2.Position) - ((numofislands > 1) ? numofislands : 0);
											double isldofarmw = 0;
											// Applies when the bound item is the first
											// cutlegitems2 entry and the last Position is above 0.
											// Position 1 gives 25 - 8.33 = 16.67; for any larger
											// Position the two Position terms cancel to the same
											// 16.67.
											if ((legitemprevpo2.Position > 0) && (lane.Leg_item == cutlegitems2[legitemnumberi]))
                                            {
												if (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Island || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DoubleEntry || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DoubleExit || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Single)
													isldofarmw = SubtractDistPox * legitemprevpo2.Position - SubtractDistPox / 3 - SubtractDistPox * ((legitemprevpo2.Position > 1) ? legitemprevpo2.Position - 1 : 0);
											}
											else
												isldofarmw = 0;

											double isldofarmadditionalspace = 0;
											// Adds 25/1.5 ≈ 16.67 when the bound item is not the
											// first entry, the last Position is above 1 and the
											// item one position earlier is an island. If no walked
											// item has that position, FirstOrDefault returns null,
											// the property access throws, and Convert ends in
											// DoNothing.
											if ((legitemprevpo2.Position > 1) && (lane.Leg_item != cutlegitems2[legitemnumberi]) && (lane.Leg_item.Position > 0) && sortedlegitems.FirstOrDefault(s => s.Position == lane.Leg_item.Position - 1).IsIsland)
                                            {
       
												if (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Island || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DoubleEntry || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DoubleExit || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Single)
													isldofarmadditionalspace = SubtractDistPox / 1.5;
											}
											else
												isldofarmadditionalspace = 0;

											double overloadPropertyOfArmMovingFurtherAway = normaldistpox + isldofarmw + isldofarmadditionalspace - 8 * ((numOfArms > 0) ? numOfArms : 0) ;
				
											double isldofarmadditionalspaceahead = 0;
											// Pulls the arrow 25/3 ≈ 8.33 left when the next
											// position is an island and the bound item has an
											// entry-type or Single display.
											if ((legitemprevpo2.Position > 0) && (lane.Leg_item != cutlegitems2[legitemnumberi]) && (lane.Leg_item.Position < Enumerable.Count(lane.Leg.SortedLegItems) - 1) && sortedlegitems.FirstOrDefault(s => s.Position == lane.Leg_item.Position + 1).IsIsland)
                                            {
												if (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.FinalDuckIn || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DuckIn || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.LaneTerminatedEntry || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Single)
													isldofarmadditionalspaceahead = -(SubtractDistPox / 3);
											}
											else
												isldofarmadditionalspaceahead = 0;

											double leftpos2 = 0;
											// The -25 + 8.33 = -16.67 shift applies only to the
											// first cutlegitems2 entry with a later island of the
											// same display kinds; checking the count first keeps
											// an empty list from being indexed.
											if (cutlegitems2.Count > 0)
											{
												if ((lane.Leg_item == cutlegitems2[(legitemnumber != -1) ? legitemnumber : 0]) && (lane.Leg_item.Position < Enumerable.Count(lane.Leg.SortedLegItems) - 1))
												{
													if (sortedlegitems.FirstOrDefault(s => s.Position == lane.Leg_item.Position + 1).IsIsland)
                                                    {
														if (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.FinalDuckIn || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DuckIn || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.LaneTerminatedEntry || lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Single)
															leftpos2 = -(SubtractDistPox * 1) + SubtractDistPox / 3;
													}
												}
												else
													leftpos2 = 0;
											}
											else
											{
												leftpos2 = 0;
											}

											// Example: base 18, first-entry term 16.67, no island
											// neighbours, and a slip lane on an Island item (4 +
											// 4) give 18 + 16.67 + 8 = 42.67.
											leftpos = normaldistpox + isldofarmw + isldofarmadditionalspace + isldofarmadditionalspaceahead + moverightamount + leftpos2 + currentsize;
										}
										// The Path is placed as a side effect of the conversion;
										// its top is set from moveymove, which stays 0.
										Canvas.SetLeft(path, leftpos);
										Canvas.SetTop(path, moveymove);
									}

									// This is the only return that hands back a geometry; every
									// other exit returns DoNothing.
									return animation1;
								}

								if (spt.IsLane)
									counttotheright++;

								// Reaching the bound lane without drawing, because an arm was open
								// or it was a FinalDuckOut, ends the walk and leads to the pass
								// below.
								if (spt.Lane == lane)
									break;

								// Single, DoubleEntry, DoubleExit and Island items close an arm
								// but keep numOfArms, so an earlier arm still moves a later arrow
								// 9 left. Exit- and entry-type items open an arm and add to the
								// count. Ambivalent, UTurn, ASlip, PancakedOff and the stopline
								// displays close the arm and reset everything.
								switch (spt.DisplayType)
								{
									case enumSILegItemDisplayTypes.Single:
									case enumSILegItemDisplayTypes.DoubleEntry:
									case enumSILegItemDisplayTypes.DoubleExit:
									case enumSILegItemDisplayTypes.Island:
										isArm = false;
										startPositionIsland = -1;
										startPositionApproach = -1;
										break;
									case enumSILegItemDisplayTypes.FinalDuckOut:
									case enumSILegItemDisplayTypes.LaneTerminatedExit:
									case enumSILegItemDisplayTypes.DuckOut:
										isArm = true;
										numOfArms++;
										startPositionApproach = -1;
										break;
									case enumSILegItemDisplayTypes.FinalDuckIn:
									case enumSILegItemDisplayTypes.DuckIn:
									case enumSILegItemDisplayTypes.LaneTerminatedEntry:
									case enumSILegItemDisplayTypes.Roundabout:
										isArm = true;
										numOfArms++;
										startPositionIsland = -1;
										break;
									case enumSILegItemDisplayTypes.Ambivalent:
									case enumSILegItemDisplayTypes.UTurn:
									case enumSILegItemDisplayTypes.ASlip:
									case enumSILegItemDisplayTypes.PancakedOff:
									case enumSILegItemDisplayTypes.HeldWithinStoplineFD:
									case enumSILegItemDisplayTypes.HeldWithinStopline:
										isArm = false;
										numOfArms = 0;
										startPositionIsland = -1;
										startPositionApproach = -1;
										break;
								}

								if (spt.DisplayType != enumSILegItemDisplayTypes.DuckOut)
									continue;

								if (spt.DisplayType == enumSILegItemDisplayTypes.Single)
								{
									moverightamount = spt.Position * 5 - 5;
								}

								if ((spt.DisplayType == enumSILegItemDisplayTypes.DoubleEntry) && ((lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DuckIn) || (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DuckOut) || (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Island)))
									moverightamount = spt.Position * 3;

								if ((spt.DisplayType == enumSILegItemDisplayTypes.DoubleExit) && ((lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DuckIn) || (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.DuckOut) || (lane.Leg_item.DisplayType == enumSILegItemDisplayTypes.Island)))
									moverightamount = spt.Position * 3;
							}
						}

		                // Reached when no lane was drawn; numberofisldofarmw takes the number of
		                // lanes passed.
		                numberofisldofarmw = counttotheright;
			            exactAlignment = 0.5;

			            // exactAlignment is fixed at 0.5 here, so this is 14.78 - 1 + 10 per lane
			            // passed; for example, two lanes give 33.78.
			            searchedWidth = 29.5667 * exactAlignment + AWidth * (exactAlignment - 0.6) + numberofisldofarmw * 10 + dist_first_last;

			            moverightamount = 0.00;
			            counttotheright = 0;

			            moverightamount = Math.Cos(0.3490658503988659) * searchedWidth;

		            moverightamount = Math.Sin(-0.3490658503988659) * searchedWidth;

		            numberofisldofarmw = 0;
					legitemnumber = 0;
					legitemnumber = -1;
					// dist_first_last starts at half of each width constant, 78.62/2 + 10/2 =
					// 44.31, and the leg pass below adds to it.
					dist_first_last = AWidthDist / 2 + AWidth / 2;
					countdistpox = Enumerable.Count(cutlegitems2);
					// Loops over a copy so that entries can be removed from cutlegitems2 inside
					// the loop; non-lane entries with single- or double-type displays are dropped.
					foreach (var tcalc in cutlegitems2.ToList())
					{
						if (tcalc.DisplayType == enumSILegItemDisplayTypes.Single || tcalc.DisplayType == enumSILegItemDisplayTypes.DoubleEntry || tcalc.DisplayType == enumSILegItemDisplayTypes.DoubleExit || tcalc.DisplayType == enumSILegItemDisplayTypes.DoubleBoth)
						{
							if ((tcalc.IsLane == false) || (tcalc.DisplayType == enumSILegItemDisplayTypes.FinalDuckIn) || (tcalc.DisplayType == enumSILegItemDisplayTypes.FinalDuckOut) || (tcalc.DisplayType == enumSILegItemDisplayTypes.Roundabout) || (tcalc.DisplayType == enumSILegItemDisplayTypes.UTurn) || (tcalc.DisplayType == enumSILegItemDisplayTypes.PancakedOff) || (tcalc.DisplayType == enumSILegItemDisplayTypes.Ambivalent) || (tcalc.DisplayType == enumSILegItemDisplayTypes.HeldWithinStopline) || (tcalc.DisplayType == enumSILegItemDisplayTypes.HeldWithinStoplineFD))
							{
								cutlegitems2.Remove(tcalc);
							}
						}
					}

					// legitemnumber starts at -1 and rises once per remaining lane with such a
					// display, so it ends one below that count.
					foreach (var tcalc in cutlegitems2)
					{
						if ((tcalc.DisplayType == enumSILegItemDisplayTypes.Single || tcalc.DisplayType == enumSILegItemDisplayTypes.DoubleEntry || tcalc.DisplayType == enumSILegItemDisplayTypes.DoubleExit || tcalc.DisplayType == enumSILegItemDisplayTypes.DoubleBoth) && tcalc.IsLane == true)
						{
							legitemnumber++;
						}
						if ((tcalc.IsLane == false) && (tcalc.DisplayType == enumSILegItemDisplayTypes.Single))
						{
							numberofisldofarmw++;
						}
					}

					// Resets the arm state and walks the whole leg again, islands included,
					// through its enumerator.
					numOfArms = 0;
					isArm = false;
					startPositionApproach = -1;
					IEnumerator<Leg_item> enumerator = lane.Leg.SortedLegItems.GetEnumerator();
					while (enumerator.MoveNext())
					{
						Leg_item legitem = enumerator.Current;
						// For the listed displays of the first selector's own leg item, lane
						// follows each visited item, so the checks against lane below see the
						// current item's lane.
						switch (legitemselector.Lane.Leg_item.DisplayType)
						{
							case enumSILegItemDisplayTypes.DoubleEntry:
							case enumSILegItemDisplayTypes.Single:
							case enumSILegItemDisplayTypes.Island:
							case enumSILegItemDisplayTypes.DuckIn: 
							case enumSILegItemDisplayTypes.LaneTerminatedEntry:
							case enumSILegItemDisplayTypes.FinalDuckIn:
							case enumSILegItemDisplayTypes.Roundabout:
							case enumSILegItemDisplayTypes.UTurn:
							case enumSILegItemDisplayTypes.ASlip:
							case enumSILegItemDisplayTypes.PancakedOff:
							case enumSILegItemDisplayTypes.Ambivalent:
							case enumSILegItemDisplayTypes.HeldWithinStopline:
							case enumSILegItemDisplayTypes.HeldWithinStoplineFD:
								lane = legitem.Lane;
								break;
						}
						// Once an island start is known, the arm state is reset on each item, and
						// lane also follows items with the listed displays.
						if (startPositionIsland >= 0)
                        {
							numOfArms = 0;
							isArm = false;
							startPositionApproach = -1;
						}
						if (startPositionIsland != -1)
						{
							switch (legitem.DisplayType)
							{
								case enumSILegItemDisplayTypes.DoubleEntry:
								case enumSILegItemDisplayTypes.Single:
								case enumSILegItemDisplayTypes.Island:
								case enumSILegItemDisplayTypes.DuckIn:
								case enumSILegItemDisplayTypes.LaneTerminatedEntry:
								case enumSILegItemDisplayTypes.FinalDuckIn:
								case enumSILegItemDisplayTypes.Roundabout:
								case enumSILegItemDisplayTypes.UTurn:
								case enumSILegItemDisplayTypes.ASlip:
								case enumSILegItemDisplayTypes.PancakedOff:
								case enumSILegItemDisplayTypes.Ambivalent:
								case enumSILegItemDisplayTypes.HeldWithinStopline:
								case enumSILegItemDisplayTypes.HeldWithinStoplineFD:
									lane = legitem.Lane;
									break;
							}
						}
						switch (legitem.DisplayType)
						{
							case enumSILegItemDisplayTypes.DoubleEntry:
							case enumSILegItemDisplayTypes.Single:
							case enumSILegItemDisplayTypes.Island:
								isArm = false;
								numOfArms = 0;
								startPositionIsland = -1;
								startPositionApproach = -1;
								break;
							case enumSILegItemDisplayTypes.FinalDuckOut:
							case enumSILegItemDisplayTypes.LaneTerminatedExit:
							case enumSILegItemDisplayTypes.DuckOut:
								isArm = true;
								// startPositionApproach stays -1 when it is -1; any other value
								// becomes -7.
								startPositionApproach = startPositionApproach == -1 ? startPositionApproach : -7;
								// After an island start, an exit-type item adds 68.62 unless the
								// current lane's item is DoubleEntry, Single or Island.
								if (startPositionIsland >= 0)
                                {
                                    switch (lane.Leg_item.DisplayType)
                                    {
										case enumSILegItemDisplayTypes.DoubleEntry:
										case enumSILegItemDisplayTypes.Single:
										case enumSILegItemDisplayTypes.Island:
											break;
										default:
											dist_first_last += AWidthDist - AWidth;
											break;
									}
								}
								numOfArms++;
								break;
							case enumSILegItemDisplayTypes.FinalDuckIn:
							case enumSILegItemDisplayTypes.DuckIn:
							case enumSILegItemDisplayTypes.LaneTerminatedEntry:
							case enumSILegItemDisplayTypes.Roundabout:
								// Entry-type items restart the count at one open arm but leave
								// isArm false.
								numOfArms = 0;
								isArm = false;
								startPositionApproach = -1;
								numOfArms++;
								break;
							case enumSILegItemDisplayTypes.Ambivalent:
							case enumSILegItemDisplayTypes.UTurn:
							case enumSILegItemDisplayTypes.ASlip:
							case enumSILegItemDisplayTypes.PancakedOff:
							case enumSILegItemDisplayTypes.HeldWithinStopline:
							case enumSILegItemDisplayTypes.HeldWithinStoplineFD:
								// These displays set dist_first_last to 0.0150, dropping whatever
								// was added before.
								dist_first_last = 0.0150;
								isArm = false;
								numOfArms = 0;
								startPositionIsland = -1;
								startPositionApproach = -1;
								break;
						}
							// Single- and double-type items then widen dist_first_last by 68.62,
							// or by 100.068 with the extra AWidthDist/2.5 = 31.448.
							switch (legitem.DisplayType)
							{
								case enumSILegItemDisplayTypes.Single:
									// An even numberofisldofarmw, 0 included, takes the wider
									// Single step.
									if (numberofisldofarmw % 2 == 0)
										dist_first_last += AWidthDist - AWidth + AWidthDist / 2.5;
									else
										dist_first_last += AWidthDist - AWidth;
									break;
								case enumSILegItemDisplayTypes.DoubleEntry:
									// DoubleEntry widens only while the second selector is
									// attached to a parent.
									if (legitemselector2.Parent != null)
										dist_first_last += AWidthDist - AWidth + AWidthDist / 2.5;

									break;
								case enumSILegItemDisplayTypes.DoubleExit:
									dist_first_last += AWidthDist - AWidth;
									break;
								case enumSILegItemDisplayTypes.DoubleBoth:
									dist_first_last += AWidthDist - AWidth + AWidthDist / 2.5;
									break;
							}

						// The pass stops at the first lane item on the current lane whose display
						// number matches the second selector's lane.
						if (legitem.Lane != lane)
							continue;
						if (!legitem.IsLane)
							continue;
						if (legitem.Lane.Laneno_ForDisplay == legitemselector2.Lane.Laneno_ForDisplay)
							break;
					}

					if (legitemselector != null && legitemselector.Parent != null)
					{
                        if (scr == null)
							{

								// The ScrollViewer found under the first selector is stored only
								// in scr.
								scr = legitemselector.FindChildren<System.Windows.Controls.ScrollViewer>(3, 0).FirstOrDefault();

                            }
					}
					
			}
			catch (Exception) { }
	
		// An exception anywhere in the body, such as from a null selector, is caught by the empty
		// catch and also ends here, leaving the target unchanged.
		return System.Windows.Data.Binding.DoNothing;
		}

        /// <summary>
        /// The arrow cannot be turned back into the bound values, so this converter supports
        /// one-way bindings only; a two-way binding gets NotSupportedException.
        /// </summary>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
