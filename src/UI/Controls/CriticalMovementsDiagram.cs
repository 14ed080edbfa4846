/*
 * Draws a signal phase sequence as a row of circular phase nodes joined by arrowed arcs, one arc
 * per movement, each with a label for the movement identifier and one for its required time.
 * Setting Outputset runs OnOutputsetChanged, which reads the phase order from the output set and
 * the movement list given to the constructor. It assigns each movement path to a numbered track
 * with GetPathTrackList, sizes the canvas from trial arcs, then adds the phase nodes and calls
 * AddMovementLine for every movement. A track sets an arc's angle and which side of the arc its
 * labels sit on. The recursive AddTrack search picks tracks so that paths whose arcs partly
 * overlap are kept apart, and movements that wrap past the last phase end on repeated copies of
 * the first phases drawn to the right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using RALTELOR;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Coordinates;
using AlroVex.SI.Graphics.Layout.ExportableDisplay;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.ReportFragments;


namespace AlroVex.SI.UI.Controls
{
	public class CriticalMovementsDiagram : Canvas, IExportableDisplay
	{
		/// <summary>
		/// Number format string for required times, read from the user settings once when the
		/// control is built.
		/// </summary>
		private string _formatTimingResults;
		/// <summary>
		/// Movements to draw, each with a path number, from and to phase indices and label data.
		/// The constructor supplies it, so it is present before the Outputset callback reads it.
		/// </summary>
		private List<MovTimingInfo> sMovTimingInfoList;
		public bool bShowSiteId;

        /// <summary>
        /// Each change of Outputset runs OnOutputsetChanged, which adds the phase nodes and arcs
        /// for the new output set.
        /// </summary>
        public static readonly DependencyProperty OutputsetProperty = DependencyProperty.Register(nameof(Outputset),
			typeof(Outputset),
			typeof(CriticalMovementsDiagram), 
			new PropertyMetadata((s, e) => ((CriticalMovementsDiagram)s).OnOutputsetChanged(e)));

		
		public CriticalMovementsDiagram(List<MovTimingInfo> pMovTimingInfoList, bool showSiteIdParam)
		{
			_formatTimingResults = UserSettingsManager.Options_SignalTimingOutput.SignalTimingDisplayNumberFormat;
			sMovTimingInfoList = pMovTimingInfoList;
			bShowSiteId = showSiteIdParam;
		}


		public Outputset Outputset
		{
			get => (Outputset)GetValue(OutputsetProperty);
			set => SetValue(OutputsetProperty, value);
		}


		/// <summary>
		/// Splits tracks into two sides by track mod 4: remainders 1 and 0 give true, 2 and 3
		/// false, so tracks 1, 4, 5 and 8 are on one side and 2, 3, 6 and 7 on the other. With the
		/// level ceil(track/2) used in GetArrowLine, each level holds one track of each side.
		/// </summary>
		private bool TrackUp(int iTrack)
		{
			if (iTrack % 4 == 1 || iTrack % 4 == 0)
				return true;

			return false;
		}


		/// <summary>
		/// Builds the arc between two phase positions. A node centre is at margin plus position
		/// times PhaseNodeSep plus 20, the circle radius, at height sMargin.Top + PhaseY. Each end
		/// point is offset from its centre by an AngleVector of length 20 at the arc's angle.
		/// </summary>
		private ArrowLine GetArrowLine(int iFromPhasePos, int iToPhasePos, int iTrack, Thickness sMargin, double PhaseNodeSep, double PhaseY)
		{
			int iTracks;
			double pArrowHeadAngle;
			Point sFromPoint;
			Point sToPoint;

			// Track level: tracks 1 and 2 give 1, tracks 3 and 4 give 2, tracks 5 and 6 give 3.
			iTracks = System.Convert.ToInt32(Math.Ceiling(iTrack / 2d));

			// Higher levels use steeper angles: 20 for level 1, 35 for level 2 and 50 for level 3.
			pArrowHeadAngle = 5 + iTracks * 15;

			// On level 1, an arc to the next phase uses 21 and an arc across two phases uses 28
			// instead of 20.
			if (iToPhasePos - iFromPhasePos == 1 && iTracks == 1)
				pArrowHeadAngle = 21;

			if (iToPhasePos - iFromPhasePos == 2 && iTracks == 1)
				pArrowHeadAngle = 28;

			// Angles are taken from 90. Track 1 across three phases gives 90 - 20 = 70, and track
			// 2 across the same span gives 110. The end point and EndAngle use the negated angle.
			if (TrackUp(iTrack))
				pArrowHeadAngle = 90 - pArrowHeadAngle;
			else
				pArrowHeadAngle = 90 + pArrowHeadAngle;

            sFromPoint = new Point(sMargin.Left + iFromPhasePos * PhaseNodeSep + 20, sMargin.Top + PhaseY) + new AngleVector(pArrowHeadAngle, 20);
            sToPoint = new Point(sMargin.Left + iToPhasePos * PhaseNodeSep + 20, sMargin.Top + PhaseY) + new AngleVector(-pArrowHeadAngle, 20);

            return new ArrowLine()
            {
                X1 = sFromPoint.X, Y1 = sFromPoint.Y,
                X2 = sToPoint.X, Y2 = sToPoint.Y,

                StartAngle = pArrowHeadAngle,
                EndAngle = -pArrowHeadAngle,

                HeadHeight = 3,
                HeadWidth = 3,
                FillHead = true,
                Stroke = Brushes.Black,
                StrokeThickness = 2,
                Fill = Brushes.Black
            };
		}

		/// <summary>
		/// Draws one movement: its arc on the given track and two labels centred on the arc's
		/// TextPoint. The arc's style follows the movement type and whether it is critical.
		/// </summary>
		private void AddMovementLine(MovTimingInfo sMovTimingInfo, int iTrack, int iPhaseCount, Thickness sMargin, double PhaseNodeSep, double PhaseY)
		{
			ArrowLine						sArrowLine;
			TextBlock						sMovIDTextBlock;
			TextBlock						sMovTimeTextBlock;
			TextBlock						sBoxMovIDTextBlock;
			TextBlock						sBoxTimingTextBlock;
			Polygon							sArrowHead;
			PointCollection					sArrowHeadPoints;
			string							strSiteIDSep;
			string							strGreenPeriodSuffix;
			int								iClockedToPosition;

			// A to index that is not after the from index wraps past the last phase, so the phase
			// count is added to reach the repeated node. With 4 phases, 3 to 1 becomes 3 to 5.
			iClockedToPosition = sMovTimingInfo.ToPhaseIdx;

			if (iClockedToPosition <= sMovTimingInfo.FromPhaseIdx)
				iClockedToPosition += iPhaseCount;

			sArrowLine = GetArrowLine(sMovTimingInfo.FromPhaseIdx, iClockedToPosition, iTrack, sMargin, PhaseNodeSep, PhaseY);

			sArrowLine.Fill = Brushes.Transparent;

			// Critical movement entries keep a solid line. Every other type is dotted or dashed
			// below and gets a separate head.
			if (sMovTimingInfo.iMovTimingInfoType == MovTimingInfoType.IsCriticalMovement)
			{
				if (sMovTimingInfo.Critical)
					sArrowLine.Stroke = Brushes.Green;
			}
			else
			{
				if (sMovTimingInfo.iMovTimingInfoType == MovTimingInfoType.IsDummyPhase)
				{
					// Dummy phase entries are dotted, with dash 1, gap 2 and round caps. Other
					// types use equal dashes and gaps of 5.
					sArrowLine.StrokeDashArray = new DoubleCollection() { 1, 2 };
					sArrowLine.StrokeDashCap = PenLineCap.Round;
				}
				else
					sArrowLine.StrokeDashArray = new DoubleCollection() { 5 };

				if (sMovTimingInfo.Critical)
					sArrowLine.Stroke = Brushes.Green;

				// solid arrow head for dashed lines
				sArrowHeadPoints = new PointCollection();
				// DrawCalc fills sArrowHeadPoints with the head outline. The head is drawn as its
				// own Polygon with the arc's stroke, fill and width but no dash array.
				sArrowLine.DrawCalc(null, sArrowHeadPoints);

				sArrowHead = new Polygon()
				{
					Points = sArrowHeadPoints,
					Stroke = sArrowLine.Stroke,
					Fill = sArrowLine.Fill,
					StrokeThickness = sArrowLine.StrokeThickness
				};

				Children.Add(sArrowHead);
			}

			sArrowLine.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

			// The identifier text goes into sMovTimeTextBlock, which is nested as an inline inside
			// sMovIDTextBlock. The outer block is the one placed on the canvas, and the time label
			// is built the same way.
			sMovIDTextBlock = new TextBlock();
			sMovTimeTextBlock = new TextBlock();
			sMovIDTextBlock.Inlines.Add(sMovTimeTextBlock);

			sBoxMovIDTextBlock = new TextBlock();
			sBoxTimingTextBlock = new TextBlock();
			sBoxMovIDTextBlock.Inlines.Add(sBoxTimingTextBlock);

			strGreenPeriodSuffix = "";

			// A period suffix appears only when MaxGreenPeriodForOD exceeds 1. GreenperiodNum 2
			// gives "(2)".
			if (sMovTimingInfo.MaxGreenPeriodForOD > 1)
				strGreenPeriodSuffix = $"({sMovTimingInfo.GreenperiodNum:0})";

            strSiteIDSep = "";

			if(bShowSiteId)
				strSiteIDSep = sMovTimingInfo.site_id + "_";

			// With site ids shown, site 3, display id A and period 2 give the label 3_A(2). A red
			// star follows for a critical movement.
			sMovTimeTextBlock.Inlines.Add(new Run(strSiteIDSep + sMovTimingInfo.mov_display_id + strGreenPeriodSuffix) { Foreground=Brushes.Black, Background = Brushes.White });

			if (sMovTimingInfo.Critical)
				sMovTimeTextBlock.Inlines.Add(new Run("✱") { Foreground = Brushes.Red });

			sBoxTimingTextBlock.Inlines.Add(new Run(sMovTimingInfo.ReqMovTime.ToString(_formatTimingResults)) { Foreground = Brushes.Black, Background = Brushes.White });

			sMovTimeTextBlock.Background = Brushes.White;
			sMovTimeTextBlock.Margin = new Thickness(0);
			sMovTimeTextBlock.Padding = new Thickness(0);

			sBoxTimingTextBlock.Background = Brushes.White;
			sBoxTimingTextBlock.Margin = new Thickness(0);
			sBoxTimingTextBlock.Padding = new Thickness(0);

			// Both outer blocks are measured so that their DesiredSize can centre them on the text
			// point.
			sMovIDTextBlock.Measure(new Size(100, 100));

			sBoxMovIDTextBlock.Measure(new Size(100, 100));

			// Labels get z index 2 so their white backgrounds draw over the arcs. On a TrackUp
			// track the identifier ends 2 below the text point and the time starts 4 below it. On
			// other tracks the identifier starts 2 below the point and the time ends at it.
			Panel.SetZIndex(sMovIDTextBlock, 2);
			Canvas.SetLeft(sMovIDTextBlock, sArrowLine.TextPoint.X - sMovIDTextBlock.DesiredSize.Width / 2);
			Canvas.SetTop(sMovIDTextBlock, sArrowLine.TextPoint.Y + (TrackUp(iTrack) ? -sMovIDTextBlock.DesiredSize.Height + 2 : 2));

			Panel.SetZIndex(sBoxMovIDTextBlock, 2);
			Canvas.SetLeft(sBoxMovIDTextBlock, sArrowLine.TextPoint.X - sBoxMovIDTextBlock.DesiredSize.Width / 2);
			Canvas.SetTop(sBoxMovIDTextBlock, sArrowLine.TextPoint.Y + (TrackUp(iTrack) ? 4 : -sBoxMovIDTextBlock.DesiredSize.Height));

            Children.Add(sArrowLine); 
			Children.Add(sMovIDTextBlock);
			Children.Add(sBoxMovIDTextBlock);
		}

		/// <summary>
		/// Adds a phase node to the diagram.
		/// </summary>
		private void AddPhase(bool isReferencePhase, string PhaseName, int indexOf, Thickness sMargin, int PhaseNodeSep, int PhaseY, double dArcSpaceAbove)
		{
			TextBlock			sTextBlock;
			Border				sBorder;

            sTextBlock = new TextBlock()
            {
                Text = PhaseName,
                FontWeight = FontWeights.Bold,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };

            // A 40 by 40 border with corner radius 20 draws a circle. Its left edge is margin plus
            // index times PhaseNodeSep, which matches the +20 centre used by GetArrowLine.
            sBorder = new Border()
            {
                Width = 40,
                Height = 40,
                BorderBrush = Brushes.Black,
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(2),
                CornerRadius = new CornerRadius(20),
                Child = sTextBlock
            };

            Canvas.SetLeft(sBorder, sMargin.Left + indexOf * PhaseNodeSep);
            // dArcSpaceAbove is zero or negative, so subtracting it moves the node row down to
            // make room for the labels above. The centre lands at sMargin.Top + PhaseY -
            // dArcSpaceAbove, the height OnOutputsetChanged passes to AddMovementLine.
            Canvas.SetTop(sBorder, sMargin.Top + PhaseY - 20 - dArcSpaceAbove);

            Children.Add(sBorder);
		}

		/// <summary>
		/// Returns the smallest path number above iPathGreaterThan that appears in the list and has
		/// no track yet, or -1 if there is none. The scan stops once it finds iPathGreaterThan + 1,
		/// because nothing smaller can follow.
		/// </summary>
		private int GetMinPathWithoutTrack(List<MovTimingInfo> sMovTimingInfoList, Dictionary<int, int> sPathTrackList, int iPathGreaterThan)
		{
			int iMinPathWithoutTrack;

			iMinPathWithoutTrack = -1;

			foreach (MovTimingInfo p in sMovTimingInfoList.Where(p => p.Path > iPathGreaterThan))
            {
				if (sPathTrackList.ContainsKey(p.Path))
					continue;

				if (iMinPathWithoutTrack < 0 || p.Path < iMinPathWithoutTrack)
					iMinPathWithoutTrack = p.Path;

				if (iMinPathWithoutTrack == iPathGreaterThan + 1)
					break;
            }

            return iMinPathWithoutTrack;
		}

		/// <summary>
		/// Uses the same wrap rule as AddMovementLine: with 5 phases, 4 to 2 clocks to 7.
		/// </summary>
		private int GetClockedToPhase(MovTimingInfo iItem, int iPhasePosCount)
		{
			int iClockedToPosition = iItem.ToPhaseIdx;

			if (iClockedToPosition <= iItem.FromPhaseIdx)
				iClockedToPosition += iPhasePosCount;

			return iClockedToPosition;
		}

		/// <summary>
		/// Tells whether two paths' movements avoid partial overlap. If the two spans, each from
		/// the lowest from index to the highest clocked to index, are disjoint, the result is true.
		/// Otherwise every pair of movements is checked, and nested movements are allowed.
		/// </summary>
		private bool doListsAvoidClashes(IEnumerable<MovTimingInfo> List1, IEnumerable<MovTimingInfo> List2, int iPhasePosCount)
		{
			int	iMinPosition1;
			int	iMaxPosition1;
			int	iMinPosition2;
			int	iMaxPosition2;

			// -1 marks an unset bound. An empty list keeps -1 bounds, so the span test returns
			// true when the other list has non-negative indices.
			iMinPosition1 = -1;
			iMaxPosition1 = -1;
			iMinPosition2 = -1;
			iMaxPosition2 = -1;

			foreach (var sItemGroup1 in List1)
			{
				if (iMinPosition1 < 0)
					iMinPosition1 = sItemGroup1.FromPhaseIdx;

				if (iMinPosition1 > sItemGroup1.FromPhaseIdx)
					iMinPosition1 = sItemGroup1.FromPhaseIdx;

				if (iMaxPosition1 < 0 || iMaxPosition1 < GetClockedToPhase(sItemGroup1, iPhasePosCount))
					iMaxPosition1 = GetClockedToPhase(sItemGroup1, iPhasePosCount);
			}

			foreach (var sItemGroup2 in List2)
			{
				if (iMinPosition2 < 0)
					iMinPosition2 = sItemGroup2.FromPhaseIdx;

				if (iMinPosition2 > sItemGroup2.FromPhaseIdx)
					iMinPosition2 = sItemGroup2.FromPhaseIdx;

				if (iMaxPosition2 < 0 || iMaxPosition2 < GetClockedToPhase(sItemGroup2, iPhasePosCount))
					iMaxPosition2 = GetClockedToPhase(sItemGroup2, iPhasePosCount);
			}

			// lists cover separate phase ranges
			if (iMaxPosition1 < iMinPosition2 || iMaxPosition2 < iMinPosition1)
				return true;

			// Movement 1 from 1 to 3 against movement 2 from 2 to 5 overlaps partly and returns
			// false. Movement 1 from 1 to 5 around movement 2 from 2 to 3 is nested and passes
			// both tests.
			foreach (var sItemGroup1 in List1)
			{
				var iClockedTo1 = GetClockedToPhase(sItemGroup1, iPhasePosCount);

				foreach (var sItemGroup2 in List2)
				{
					var iClockedTo2 = GetClockedToPhase(sItemGroup2, iPhasePosCount);

					// movement 1 ends part way through movement 2
					if (sItemGroup1.FromPhaseIdx < sItemGroup2.FromPhaseIdx && iClockedTo1 > sItemGroup2.FromPhaseIdx && iClockedTo1 < iClockedTo2)
						return false;

					// movement 1 starts part way through movement 2
					if (sItemGroup1.FromPhaseIdx > sItemGroup2.FromPhaseIdx && sItemGroup1.FromPhaseIdx < iClockedTo2 && iClockedTo1 > iClockedTo2)
						return false;
				}
			}

			return true;
		}

		/// <summary>
		/// True when path iPackable nests inside path iReference. No reference movement may start
		/// or end strictly inside a non-wrapping packable movement, and at least one reference
		/// movement must contain a packable one. If either path has no movements, the result is
		/// false.
		/// </summary>
		private bool canPack(List<MovTimingInfo> sMovTimingInfoList, int iReference, int iPackable, int iPhasePosCount)
		{
			var sMovementsForReferencePath = sMovTimingInfoList.Where(p => p.Path == iReference);

			var sMovementsForPackable = sMovTimingInfoList.Where(p => p.Path == iPackable);

			bool FitsWithin = false;

			foreach (var sPackableMovement in sMovementsForPackable)
			{
				foreach (var sMovementInReferencePath in sMovementsForReferencePath)
				{
					// For a wrapping packable movement, each reference movement must lie between
					// the packable's to and from indices, the part of the cycle it leaves out.
					// These pairs never set FitsWithin.
					if (sPackableMovement.ToPhaseIdx <= sPackableMovement.FromPhaseIdx)
					{
						// packable movement wraps around the end of the sequence
						if (sMovementInReferencePath.FromPhaseIdx > sPackableMovement.FromPhaseIdx)
							return false;

						if (sMovementInReferencePath.FromPhaseIdx < sPackableMovement.ToPhaseIdx)
							return false;

						if (sMovementInReferencePath.ToPhaseIdx > sPackableMovement.FromPhaseIdx)
							return false;

						if (sMovementInReferencePath.ToPhaseIdx < sPackableMovement.ToPhaseIdx)
							return false;

						continue;
					}

					if (sMovementInReferencePath.FromPhaseIdx > sPackableMovement.FromPhaseIdx && sMovementInReferencePath.FromPhaseIdx < sPackableMovement.ToPhaseIdx)
						return false;

					if (sMovementInReferencePath.ToPhaseIdx > sPackableMovement.FromPhaseIdx && sMovementInReferencePath.ToPhaseIdx < sPackableMovement.ToPhaseIdx)
						return false;

					// Reference 1 to 4 and packable 2 to 3 pass both rejection tests and set
					// FitsWithin, since 2 >= 1 and 3 <= 4.
					if (sPackableMovement.FromPhaseIdx >= sMovementInReferencePath.FromPhaseIdx &&
						GetClockedToPhase(sPackableMovement, iPhasePosCount) <= GetClockedToPhase(sMovementInReferencePath, iPhasePosCount))
						FitsWithin = true;
				}
			}

			return FitsWithin;
		}

		/// <summary>
		/// Takes the untracked paths above iMinPathWithoutTrack in ascending order. At the first
		/// one that packs inside it, it recurses from that path and returns the innermost path
		/// reached. If none packs, it returns iMinPathWithoutTrack.
		/// </summary>
		private int getSmallestPackedWithin(List<MovTimingInfo> sMovTimingInfoList, Dictionary<int, int> sPathTrackList, int iMinPathWithoutTrack, int iPhasePosCount)
		{
			int					iClosestPath;
			int					iMinPath;

			iClosestPath = iMinPathWithoutTrack;

			iMinPath = iMinPathWithoutTrack;

			while ((iMinPath = GetMinPathWithoutTrack(sMovTimingInfoList, sPathTrackList, iMinPath)) > 0)
			{
				if (!canPack(sMovTimingInfoList, iMinPathWithoutTrack, iMinPath, iPhasePosCount))
					continue;

				iClosestPath = getSmallestPackedWithin(sMovTimingInfoList, sPathTrackList, iMinPath, iPhasePosCount);

				if (iClosestPath <= 0)
					return iMinPath;

				return iClosestPath;
			}

			return iClosestPath;
		}

		/// <summary>
		/// Recursive search that puts each unplaced path on a new track above the current highest.
		/// sPathTrackList maps path to track and must not be empty. A positive result is the top
		/// track of a clash-free layout, a negative result is minus a clash count, and 0 means the
		/// branch was pruned or failed. On success the caller's dictionary is overwritten with the
		/// chosen layout.
		/// </summary>
		private int AddTrack(List<MovTimingInfo> sMovTimingInfoList, Dictionary<int, int> sPathTrackList, int iPhasePosCount, int iMaxPath, int iMinNonClashTracks, int iBestNumClashes, int iAccumNumClashes)
		{
			var iNextTrack = sPathTrackList.Values.Max() + 1;

			// no better result possible than the one already found
			if (iMinNonClashTracks > 0 && sPathTrackList.Values.Max() + iMaxPath - sPathTrackList.Count >= iMinNonClashTracks)
				return 0;

			var iBestPath = -1;
			Dictionary<int, int> sBestPathTrackList = null;
			var iBestNonClashPath = -1;
			Dictionary<int, int> sBestNonClashPathTrackList = null;

			for (var iAddingPath = 1; iAddingPath <= iMaxPath; iAddingPath++)
			{
				if (sPathTrackList.ContainsKey(iAddingPath))
					continue;

				// find the track for the proposed path and its clashes with paths already on tracks
				var ClashMovementsAccumulator = 0;
				var iNumClashes = 0;
				var bFirstClash = true;

				foreach (var sPathValItem in sPathTrackList.Keys)
				{
					// If any candidate nests inside an already placed path, the whole call ends
					// with 0, not just this candidate.
					if (canPack(sMovTimingInfoList, sPathValItem, iAddingPath, iPhasePosCount))
						return 0;

					if (doListsAvoidClashes(sMovTimingInfoList.Where(p => p.Path == sPathValItem),
											sMovTimingInfoList.Where(p => p.Path == iAddingPath),
											iPhasePosCount))
						continue;

					// A crossing path on the other side does no harm. It also uses up the one
					// allowed shift, so later same-side crossings count as clashes.
					if (TrackUp(sPathTrackList[sPathValItem]) != TrackUp(iNextTrack + ClashMovementsAccumulator))
					{
						bFirstClash = false;
						continue;
					}

					if (bFirstClash && ClashMovementsAccumulator == 0)
					{
						// The first same-side crossing moves the candidate to the next track with
						// the opposite TrackUp result: an even track moves forward 2 and an odd
						// one forward 1. Tracks 2 and 3 both become 4, and tracks 4 and 5 both
						// become 6.
						ClashMovementsAccumulator = iNextTrack % 2 <= 0 ? 2 : 1;
						bFirstClash = false;
						continue;
					}

					++iNumClashes;
				}

				var iAddingTrack = iNextTrack + ClashMovementsAccumulator;

				// last path to be placed
				if (sPathTrackList.Count == iMaxPath - 1)
				{
					sPathTrackList.Add(iAddingPath, iAddingTrack);

					if (iNumClashes == 0)
						return iAddingTrack;

					return -iNumClashes;
				}

				// Each candidate is tried on a copy so that sibling candidates start from the same
				// layout. A successful deeper call fills the copy with the complete layout.
				var sPathTrackListSubassembly = new Dictionary<int, int>(sPathTrackList);
				sPathTrackListSubassembly.Add(iAddingPath, iAddingTrack);

				// no clashes required
				if (iNumClashes == 0)
				{
					var iSupportingTracks = AddTrack(sMovTimingInfoList, sPathTrackListSubassembly, iPhasePosCount, iMaxPath, iMinNonClashTracks, iBestNumClashes, iAccumNumClashes);

					// A top track equal to the path count means each path took the next track with
					// no clash. Nothing can beat that, so it is adopted at once.
					if (iSupportingTracks == iMaxPath)
					{
						sPathTrackList.Clear();

						foreach (var kvp in sPathTrackListSubassembly)
							sPathTrackList.Add(kvp.Key, kvp.Value);

						return iSupportingTracks;
					}

					if (iSupportingTracks > 0)
					{
						if (iBestPath < 0 || iSupportingTracks < iBestPath)
						{
							iBestPath = iSupportingTracks;
							sBestPathTrackList = new Dictionary<int, int>(sPathTrackListSubassembly);
						}
					}
					else if (iSupportingTracks < 0)
					{
						// iBestNonClashPath stores a clash count, the smallest seen so far.
						if (iBestNonClashPath < 0 || -iSupportingTracks < iBestNonClashPath)
						{
							iBestNonClashPath = -iSupportingTracks;
							sBestNonClashPathTrackList = new Dictionary<int, int>(sPathTrackListSubassembly);
						}
					}

					continue;
				}

				// Skips a clashing candidate whose clashes, including those from earlier levels,
				// already match or exceed the best known count.
				if (iBestNumClashes > 0 && iNumClashes + iAccumNumClashes >= iBestNumClashes)
					continue;

				var ClashTracks = AddTrack(sMovTimingInfoList, sPathTrackListSubassembly, iPhasePosCount, iMaxPath, iMinNonClashTracks, iBestNumClashes, iNumClashes + iAccumNumClashes);

				if (ClashTracks == 0)
					continue;

				// partial success
				if (iBestNonClashPath < 0 || -ClashTracks < iBestNonClashPath)
				{
					// Adds this level's clashes to the deeper ones: 1 clash here and a deeper
					// result of -2 give 3. A clash-free deeper result counts only this level.
					iBestNonClashPath = ClashTracks > 0 ? iNumClashes : iNumClashes - ClashTracks;
					sBestNonClashPathTrackList = new Dictionary<int, int>(sPathTrackListSubassembly);
				}

				// The new best count tightens pruning for the remaining candidates at this level.
				iBestNumClashes = iBestNonClashPath;
			}

			// A clash-free layout wins over any layout with clashes.
			if (iBestPath > 0)
			{
				sPathTrackList.Clear();

				foreach (var kvp in sBestPathTrackList)
				{
					sPathTrackList.Add(kvp.Key, kvp.Value);
				}

				return iBestPath;
			}

			if (iBestNonClashPath > 0)
			{
				sPathTrackList.Clear();

				foreach (var kvp in sBestNonClashPathTrackList)
				{
					sPathTrackList.Add(kvp.Key, kvp.Value);
				}

				return -iBestNonClashPath;
			}

			return 0;
		}

		/// <summary>
		/// Tries each path number, from the smallest in the list, as the first path on track 1 and
		/// lets AddTrack place the rest. It returns the clash-free layout with the lowest top
		/// track, otherwise the layout with the fewest clashes, and as a last resort puts path n on
		/// track n. The list must not be empty.
		/// </summary>
		private Dictionary<int, int> GetPathTrackList(List<MovTimingInfo> sMovTimingInfoList, int iPhasePosCount, int iMaxPath)
		{
			var sPathTrackList = new Dictionary<int, int>();

			var iMinPath = sMovTimingInfoList.Min(p => p.Path);

			var iBestPathTrack = -1;
			Dictionary<int, int> sBestPathTrackList = null;
			var iMinBestPossibileSupportedPathCount = -1;
			Dictionary<int, int> sMinBestPathTrackList = null;

			for (; iMinPath <= iMaxPath; iMinPath++)
			{
				sPathTrackList.Clear();
				sPathTrackList.Add(iMinPath, 1);

				// True only when iMaxPath is 1, so the single path needs no search.
				if (sPathTrackList.Count == iMaxPath)
					return sPathTrackList;

				// The best results so far are passed down so that AddTrack can prune against them.
				int iPathTrack = AddTrack(sMovTimingInfoList, sPathTrackList, iPhasePosCount, iMaxPath, iBestPathTrack, iMinBestPossibileSupportedPathCount, 0);

				if (iPathTrack == 0)
					continue;

				if (iPathTrack > 0)
				{
					if (iPathTrack == iMaxPath)
						return sPathTrackList;

					if (iBestPathTrack < 0 || iPathTrack < iBestPathTrack)
					{
						iBestPathTrack = iPathTrack;
						sBestPathTrackList = new Dictionary<int, int>(sPathTrackList);
					}

					continue;
				}

				if (iMinBestPossibileSupportedPathCount < 0 || (-iPathTrack < iMinBestPossibileSupportedPathCount))
				{
					iMinBestPossibileSupportedPathCount = -iPathTrack;
					sMinBestPathTrackList = new Dictionary<int, int>(sPathTrackList);
				}
			}

			if (iBestPathTrack > 0)
				return sBestPathTrackList;

			if (iMinBestPossibileSupportedPathCount > 0)
				return sMinBestPathTrackList;

			// one track per path
			sPathTrackList.Clear();

			for (var iPath = 1; iPath <= iMaxPath; iPath++)
				sPathTrackList.Add(iPath, iPath);

			return sPathTrackList;
		}

		/// <summary>
		/// Fixed layout constants: nodes are 120 apart with no top margin, and the node centre
		/// offset is 30. The method finds how many phases to repeat and the highest path, then maps
		/// paths to tracks. It measures trial arcs for label reach, draws the nodes, sizes the
		/// canvas and draws every movement.
		/// </summary>
		private void OnOutputsetChanged(DependencyPropertyChangedEventArgs e)
		{
			var sMargin = new Thickness(30, 0, 30, 0);
			var PhaseNodeSep = 120;
			var PhaseY = 30;
			var iMaxPath = 1;

			// create phase outputs
			{
				// Keyed by Position, so duplicate positions throw. Only its Count, the number of
				// phases in a cycle, is used.
				var PhaseLookup = Outputset.CurrentOutputSequence.SortedOutputPhases.ToDictionary(op => op.Position);

				var iStartPhasePos = 1;
				var iEndPhasePos = -1;

				foreach (var sMovTimingInfo in sMovTimingInfoList)
				{
					// iStartPhasePos counts the leading phases repeated after the last one. For
					// wrapping movements it becomes the largest to index plus one, so with 4
					// phases a movement from 3 to 1 gives 2, and phases 0 and 1 reappear at
					// positions 4 and 5. It never drops below 1.
					if (sMovTimingInfo.ToPhaseIdx < sMovTimingInfo.FromPhaseIdx && sMovTimingInfo.ToPhaseIdx + 1 > iStartPhasePos)
						iStartPhasePos = sMovTimingInfo.ToPhaseIdx + 1;

					if (sMovTimingInfo.Path > iMaxPath)
						iMaxPath = sMovTimingInfo.Path;

					if (sMovTimingInfo.ToPhaseIdx > iEndPhasePos)
						iEndPhasePos = sMovTimingInfo.ToPhaseIdx;
				}

				// When some to index reaches iStartPhasePos plus the phase count, every phase is
				// repeated.
				if (iStartPhasePos <= iEndPhasePos - PhaseLookup.Count)
					iStartPhasePos = PhaseLookup.Count;

				var dArcSpaceAbove = 0d;
				var dArcSpaceBelow = 0d;
				var pPathTrackList = GetPathTrackList(sMovTimingInfoList, PhaseLookup.Count, iMaxPath);

				for (var iPath = 1; iPath <= iMaxPath; iPath++)
				{
					// Each path is measured by its widest movement in phase steps, with wrapped
					// spans plus the phase count and a minimum of 1. A trial arc at the origin on
					// the path's track gives a TextPoint Y offset from the node row.
					var dZ = 1;

					foreach (var sMovementLine in sMovTimingInfoList.Where(p => p.Path == iPath))
					{
						var dZ2 = sMovementLine.ToPhaseIdx - sMovementLine.FromPhaseIdx;

						if (dZ2 < 0)
							dZ2 += PhaseLookup.Count;

						if (dZ2 > dZ)
							dZ = dZ2;
					}

					var sArrowLine = GetArrowLine(0, dZ, pPathTrackList[iPath], new Thickness(0, 0, 0, 0), PhaseNodeSep, 0);
					sArrowLine.DrawCalc(null, null);

					var dTextY = sArrowLine.TextPoint.Y;

					// Negative offsets lie above the row and the lowest is kept in dArcSpaceAbove.
					// The highest positive offset is kept in dArcSpaceBelow, and both start at 0.
					if (dTextY < 0)
					{
						if (dTextY < dArcSpaceAbove)
							dArcSpaceAbove = dTextY;
					}
					else if (dTextY > dArcSpaceBelow)
						dArcSpaceBelow = dTextY;
				}

				var iPhaseIndex = 0;

				foreach (var sPhaseItem in Outputset.CurrentOutputSequence.SortedOutputPhases.ToArray())
				{
					// Nodes are placed by their index in SortedOutputPhases, the same position
					// scale that GetArrowLine uses for from and to indices.
					AddPhase(sPhaseItem.IsReferencePhase, sPhaseItem.Phase.Name,
						iPhaseIndex, sMargin,
						PhaseNodeSep, PhaseY, dArcSpaceAbove);

					// repeat phases reached by movements wrapping around the sequence
					if (iPhaseIndex < iStartPhasePos)
						AddPhase(sPhaseItem.IsReferencePhase, sPhaseItem.Phase.Name,
							iPhaseIndex + PhaseLookup.Count, sMargin,
							PhaseNodeSep, PhaseY, dArcSpaceAbove);

					++iPhaseIndex;
				}

				// Height covers two PhaseY bands plus the label reach above and below. Subtracting
				// dArcSpaceAbove adds its size.
				Height = sMargin.Top + sMargin.Bottom + PhaseY * 2 + dArcSpaceBelow - dArcSpaceAbove;
				// Width covers every node, including the repeats, minus three quarters of a
				// spacing, plus 20. With 4 phases and 2 repeats: 60 + 6 × 120 - 90 + 20 = 710.
				Width = sMargin.Left + sMargin.Right + (Outputset.CurrentOutputSequence.Output_phases.Count + iStartPhasePos) * PhaseNodeSep - PhaseNodeSep * 3 / 4 + 20;

				foreach (var sMovTimingInfo in sMovTimingInfoList)
				{
					// FirstOrDefault gives track 0 for a path missing from the map. Passing PhaseY
					// - dArcSpaceAbove puts the arcs at the shifted node centres.
					AddMovementLine(sMovTimingInfo, pPathTrackList.FirstOrDefault(kv => kv.Key == sMovTimingInfo.Path).Value, 
									PhaseLookup.Count, sMargin, 
									PhaseNodeSep, PhaseY - dArcSpaceAbove);
				}
			}
		}

		/// <summary>
		/// Lays out the diagram from the output set's green periods rather than sMovTimingInfoList.
		/// It uses a node spacing of 160, groups movements by start and end phase, and assigns each
		/// group to a clockwise or anticlockwise side with Crosses and Covers before drawing.
		/// </summary>
		private void xxOnOutputsetChanged(DependencyPropertyChangedEventArgs e)
		{
			Point sFromPoint;
			Point sToPoint;
			ArrowLine sMovDescArrowLine;
			TextBlock sMovDescTextBlock;
			var sClockwiseMovPhasepairs = new List<MovementStartEndPhase>();
			var sAntiClockwiseMovPhasepairs = new List<MovementStartEndPhase>();
			Border sBorder;
			TextBlock sTextBlock;
			double dAngle;

			var sPhasesOrdered = Outputset.CurrentOutputSequence.SortedOutputPhases.ToArray();

			var sPositionDict = Outputset.CurrentOutputSequence.Output_phases.ToDictionary(op => op.Position);

			// phases
			foreach (var sPhase in sPhasesOrdered)
			{
				sTextBlock = new TextBlock()
				{
					Text = sPhase.Phase.Name,
					FontWeight = FontWeights.Bold,
					HorizontalAlignment = HorizontalAlignment.Center,
					VerticalAlignment = VerticalAlignment.Center
				};

				sBorder = new Border()
				{
					Width = 40,
					Height = 40,
					BorderBrush = Brushes.Black,
					BorderThickness = new Thickness(2),
					CornerRadius = new CornerRadius(20),
					Child = sTextBlock
				};

				// Left edges are 160 apart and the top is 80, so node centres sit at index × 160 +
				// 20 and y 100, where the arcs start.
				Canvas.SetLeft(sBorder, Array.IndexOf(sPhasesOrdered, sPhase) * 160);
				Canvas.SetTop(sBorder, 80);

				Children.Add(sBorder);
			}

			Height = 200;
			Width = Outputset.CurrentOutputSequence.Output_phases.Count * 160 - 120;

			// Gathers the green periods of every vehicle OD in Output_movement_vehicle_ods_exists,
			// then those of the current pedestrian movements.
			IEnumerable<IOutput_movement_gp> GetGreenPeriods()
			{
				IEnumerable<IOutput_movement_gp> sGPCollection = Outputset.Output_movement_vehicle_ods_exists
					.SelectMany(od => od.ExistingOutputMovVehODMCs.SelectMany(odmc => odmc.Output_movement_vehicle_od_mc_gps));

				IEnumerable<IOutput_movement_gp> sPedGPCollection = Outputset.CurrentVersionOutputMovementPeds.SelectMany(m => m.Output_movement_ped_gps);

				return sGPCollection.Concat(sPedGPCollection);
			}

			// Green periods that share a start and end phase form one MovementStartEndPhase, which
			// is drawn once.
			var sPhasePairs = GetGreenPeriods().GroupBy(gp => new
			{
				StartPhase = gp.Start_phase,
				EndPhase = gp.End_phase

			}).Select(g => new MovementStartEndPhase(g.Key.StartPhase, g.Key.EndPhase, g));

			// Sorted by start, with the largest end first among equal starts. This order sets both
			// the side assignment and the drawing order.
			var sOrderedPhasePairs = sPhasePairs.OrderBy(pp => pp.Start).ThenByDescending(pp => pp.End).ToArray();

			// phase path coverage
			foreach (var sMovementStartEndPhase in sOrderedPhasePairs)
			{
				// The first pair goes clockwise. A pair that crosses a clockwise pair goes
				// anticlockwise, and one that crosses an anticlockwise pair goes clockwise.
				// Otherwise it goes to the first side where no pair Covers it, and clockwise if
				// both sides do.
				if (!sClockwiseMovPhasepairs.Any())
					sClockwiseMovPhasepairs.Add(sMovementStartEndPhase);
				else if (sClockwiseMovPhasepairs.Any(p => p.Crosses(sMovementStartEndPhase)))
					sAntiClockwiseMovPhasepairs.Add(sMovementStartEndPhase);
				else if (sAntiClockwiseMovPhasepairs.Any(p => p.Crosses(sMovementStartEndPhase)))
					sClockwiseMovPhasepairs.Add(sMovementStartEndPhase);
				else if (!sClockwiseMovPhasepairs.Any(p => p.Covers(sMovementStartEndPhase)))
					sClockwiseMovPhasepairs.Add(sMovementStartEndPhase);
				else if (!sAntiClockwiseMovPhasepairs.Any(p => p.Covers(sMovementStartEndPhase)))
					sAntiClockwiseMovPhasepairs.Add(sMovementStartEndPhase);
				else
					sClockwiseMovPhasepairs.Add(sMovementStartEndPhase);
			}

			// coord phase paths
			foreach (var startPhase in sPhasesOrdered)
			{
				foreach (var sMovmentStartEndPhase in sOrderedPhasePairs.Where(p => p.Start == startPhase.Position))
				{
					if (sMovmentStartEndPhase.End < sMovmentStartEndPhase.Start)
						continue;

					var EndPhase = sMovmentStartEndPhase.End < 100 ? sMovmentStartEndPhase.End : sMovmentStartEndPhase.End - 100;

					var endPhase = sPositionDict[EndPhase];

					var bSignMovementIsClockwiseMovement = sClockwiseMovPhasepairs.Contains(sMovmentStartEndPhase);

					var intermediatePhasePositions = Array.IndexOf(sPhasesOrdered, endPhase) - Array.IndexOf(sPhasesOrdered, startPhase);

					// The angle grows with the number of drawn pairs on the same side that this
					// pair Covers, plus one. IsDrawn is set only after drawing, so the drawing
					// order decides the count. One covered pair gives 40, so a clockwise arc uses
					// 50.
					var CountOfDrawnMovements = (bSignMovementIsClockwiseMovement ? sClockwiseMovPhasepairs : sAntiClockwiseMovPhasepairs)
						.Where(p => p.IsDrawn)
						.Count(p => sMovmentStartEndPhase.Covers(p)) + 1;

					dAngle = CountOfDrawnMovements * 20;

					// A single-step arc with no drawn pair inside it uses 15.
					if (intermediatePhasePositions == 1 && CountOfDrawnMovements == 1)
						dAngle = 15;

					if (bSignMovementIsClockwiseMovement)
						dAngle = 90 - dAngle;
					else
						dAngle = 90 + dAngle;

					sFromPoint = new Point(Array.IndexOf(sPhasesOrdered, startPhase) * 160 + 20, 100) + new AngleVector(dAngle, 20);
					sToPoint = new Point(Array.IndexOf(sPhasesOrdered, endPhase) * 160 + 20, 100) + new AngleVector(-dAngle, 20);

					sMovDescArrowLine = new ArrowLine()
					{
						X1 = sFromPoint.X, Y1 = sFromPoint.Y,
						X2 = sToPoint.X,   Y2 = sToPoint.Y,

						StartAngle = dAngle,
						EndAngle = -dAngle,
						HeadHeight = 3,
						HeadWidth = 3,
						FillHead = true,
						Stroke = Brushes.Black,
						StrokeThickness = 2,
						Fill = Brushes.Black
					};

					// A critical green period turns the arc green. The label adds a red star and
					// the required time in blue with up to two decimals.
					if (sMovmentStartEndPhase.PrimaryGreenPeriod.Critical_mov)
					{
						sMovDescArrowLine.Stroke = Brushes.Green;
						sMovDescArrowLine.Fill = Brushes.Green;
					}

					sMovDescArrowLine.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));

					sMovDescTextBlock = new TextBlock();
					sMovDescTextBlock.Inlines.Add(new Run(sMovmentStartEndPhase.PrimaryGreenPeriod.MovementDisplayID) { Foreground=Brushes.Black });

					if (sMovmentStartEndPhase.PrimaryGreenPeriod.Critical_mov)
						sMovDescTextBlock.Inlines.Add(new Run("*") { Foreground=Brushes.Red });

					sMovDescTextBlock.Inlines.Add(new Run($" ({sMovmentStartEndPhase.PrimaryGreenPeriod.Reqd_time:0.##})") { Foreground = Brushes.Blue });

					sMovDescTextBlock.Measure(new Size(100, 100));

					Canvas.SetLeft(sMovDescTextBlock, sMovDescArrowLine.TextPoint.X - sMovDescTextBlock.DesiredSize.Width / 2);

					// Clockwise labels sit above the text point, anticlockwise ones 2 below it.
					Canvas.SetTop(sMovDescTextBlock, sMovDescArrowLine.TextPoint.Y + (bSignMovementIsClockwiseMovement ? -sMovDescTextBlock.DesiredSize.Height : 2));

					Children.Add(sMovDescArrowLine);
					Children.Add(sMovDescTextBlock);

					sMovmentStartEndPhase.IsDrawn = true;
				}
			}
		}

		/// <summary>
		/// Passes this canvas to DisplayExporter under the name CriticalMovements.
		/// </summary>
		public void ExportDisplay()
		{
			// create display
			DisplayExporter.ExportDisplay(this, "CriticalMovements");
		}
	}
}
