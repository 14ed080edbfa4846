/*
 * Applies the leg layout edited in the intersection selector to the stored site. Legs whose
 * selector geometry is 0 are deleted, other matched legs get their properties and geometry
 * updated, and then the site is rotated and any selector legs still missing from the site are
 * added. Affected origin–destination pairs are gathered into one set throughout, so flow
 * proportions are reset only for those pairs. Flags set along the way decide which later steps
 * run: freeway island and ramp repair, priority reset and geometry invalidation. SubmitDataChanges
 * is called once after the deletion and modification pass and again at the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows
{
	public partial class IntersectionDialog : MasterSiteBasedDialog
	{
		private void ModifySiteGeometry()
		{
			Boolean legsDeleted             = false;
			Boolean propertiesChanged       = false;
			Boolean geometryChanged         = false;
			Boolean rampsChanged            = false;
			Boolean rotated                 = false;
			Boolean legsAdded               = false;

			// Find all effected ODs
			var effectedods = EffectedODFactory.CreateEffectedODHashSet();

			var existingLegs = SiteInternal.SortedLegs.ToList();

			// Only the remainder modulo 8 is used, in 45-degree steps: a Rotation of 10 gives 2 *
			// 45 = 90.
			var rotation = selectorIntersection.Rotation % 8 * 45;

			var effectedLegItems = new List<Leg_item>();

			var dbLegs = Site.Legs.ToArray();
			for (var i = 0; i < dbLegs.Length; i++)
			{
				var dbLeg = dbLegs[i];
				// The stored orientation is remapped by the pending rotation so it lines up with
				// the selector leg at that position. A stored leg with no selector leg at the
				// remapped orientation is skipped and left as it is.
				var orientation = Site.LegRemap(dbLeg.Orientation, rotation);

				var matchingLeg = existingLegs.FirstOrDefault(leg => leg.Orientation == orientation);
				if (matchingLeg == null)
					continue;

				if (matchingLeg.LegGeometry == 0)
				{
					DetectEffectedODs_DeletingLowAngleSlip(effectedods, dbLeg, rotation);

					// Lane movements vanish with the deleted leg, so the leg items at their far
					// ends are recorded first. They are pruned from the freeway-aligned legs
					// further down.
					if (Site.IsFreewayWithRamps)
					{
						effectedLegItems.AddRange(Site.AllLaneMovements.Where(l => l.SourceLane.Leg == dbLeg).Select(l => l.DestinationLane.Leg_item));
						effectedLegItems.AddRange(Site.AllLaneMovements.Where(l => l.DestinationLane.Leg == dbLeg).Select(l => l.SourceLane.Leg_item));
					}

					legsDeleted = true;
					Site.DeleteLeg(dbLeg, effectedods);
				}
				else
				{
					ModifyLegProperties(dbLeg, matchingLeg, ref propertiesChanged);
					ModifyLegGeometry(dbLeg, matchingLeg, ref geometryChanged, effectedods, rotation);
				}

				// The flags accumulate across iterations, so once any leg has been changed, each
				// later leg on an interchange that is not freeway-aligned also sets rampsChanged.
				if (Site.Sitetype == enumSIIntersectionTypes.Interchange && !matchingLeg.IsFreewayAlignedLeg &&
				    (matchingLeg.LegGeometry != dbLeg.LegGeometry || geometryChanged || legsDeleted || propertiesChanged))
				{
					rampsChanged = true;
				}
			}

			((MainWindow)Application.Current.MainWindow).SubmitDataChanges(null);

			// Rotation runs after all deletions and edits. The pairs collected so far use
			// pre-rotation orientations, so they are remapped to match the rotated legs.
			if (rotation != 0)
			{
				rotated = true;
				Site.Rotate(rotation);

				foreach (var effectedod in effectedods)
				{
					effectedod.Origin = Site.LegRemap(effectedod.Origin, rotation);
					effectedod.Destination = Site.LegRemap(effectedod.Destination, rotation);
				}
			}

			// This collects selector orientations with a nonzero geometry that have no site leg
			// after deletion and rotation.
			var legOrientations = existingLegs
				.Where(l => l.LegGeometry != 0)
				.Select(l => l.Orientation)
				.Except(Site.Legs.Select(l => l.Orientation))
				.ToArray();

			if (legOrientations.Length != 0)
			{
				var newLegs = new List<Leg>();
				foreach (var legOrientation in legOrientations)
				{
					newLegs.Add(existingLegs.FirstOrDefault(l => l.Orientation == legOrientation));
				}

				int? laneCount = null;
				// When every leg with approach lanes on a roundabout has exactly one lane, new
				// legs are given one lane. Otherwise laneCount stays null.
				if (Site.Sitecontroltype == enumSISiteControlTypes.Roundabout &&
				    Site.Legs.Where(l => l.HasApproachLane).All(l => l.ApproachLanes.Count() == 1))
				{
					laneCount = 1;
				}

				Site.AddLegs(newLegs, existingLegs.Where(l => l.LegGeometry == 1 || l.LegGeometry == 3).Select(l => l.Orientation).ToArray(), laneCount, null);
				legsAdded = true;

				// A new leg is added as an origin unless its geometry is 3, and as a destination
				// unless its geometry is 2.
				foreach (var newOrientation in newLegs.Where(l => l.LegGeometry != 3).Select(l => l.Orientation))
				{
					AddEffectedODsByOrigin(effectedods, (int)newOrientation, 0);
				}

				foreach (var newOrientation in newLegs.Where(l => l.LegGeometry != 2).Select(l => l.Orientation))
				{
					AddEffectedODsByDestination(effectedods, (int)newOrientation, 0);
				}
			}

			if (legsDeleted | geometryChanged | legsAdded | rampsChanged)
			{
				// Connect the islands of the freeway aligned legs
				if (Site.IsFreeway)
				{
					// island2 holds the first non-null island found. Each later island on a
					// different freeway-aligned leg that is not already connected to it is paired
					// with that same first island.
					Island island2 = null;

					foreach (var island1 in Site.SortedExistingLegs.SelectMany(l => l.Islands))
					{
						if (island1 == null)
							continue;

						if (island2 == null)
						{
							island2 = island1;
							continue;
						}

						if (island1.Leg != island2.Leg &&
						    island1.Leg.IsFreewayAlignedLeg &&
						    island2.Leg.IsFreewayAlignedLeg &&
						    island1.ConnectedIsland != island2)
						{
							new IslandConnection
							{
								Island1 = island1,
								Island2 = island2
							};
						}
					}
				}

				if (Site.IsFreewayWithRamps)
				{
					var freewayLegs = Site.SortedLegs.Where(l => l.LegGeometry != 0).ToArray();
					for (var i = 0; i < freewayLegs.Length; i++)
					{
						var freewayLeg = freewayLegs[i];

						// Only freeway-aligned legs that lost a recorded movement partner are
						// handled. Each has those items removed and its positions reset, and its
						// pairs are marked affected in both directions.
						if (!freewayLeg.IsFreewayAlignedLeg || !effectedLegItems.Any(li => li.Leg == freewayLeg))
							continue;

						freewayLeg.DeleteLegItems(effectedLegItems.Where(li => li.Leg == freewayLeg).ToList());
						freewayLeg.ResetPositions();
						AddEffectedODsByOrigin(effectedods, (int)freewayLeg.Orientation, 0);
						AddEffectedODsByDestination(effectedods, (int)freewayLeg.Orientation, 0);
					}

					Site.RecreateFreewayLaneDisciplines();
				}

				Site.ResetMovVehODMC();
			}

			// A leg made one-way ends movements: the routes through them are deleted (with their
			// data tabs), as Movement Definitions' OK deletes them.
			if (geometryChanged)
			{
				var routesToDelete = Site.RoutesThroughImpossibleMovements;
				foreach (var route in routesToDelete)
					((MainWindow)Application.Current.MainWindow).TabItemsManager.RemoveRouteTabItems(route);
				foreach (var networkRoutes in routesToDelete.GroupBy(r => r.Network))
					networkRoutes.Key.DeleteRoutes(networkRoutes, true, true);
			}

			Site.CheckLaneMovementData();

			// An empty set skips the flow-proportion reset.
			if (effectedods.Any())
			{
				Site.ResetLaneMovementFlowProportions(effectedods, null);
			}

			if (propertiesChanged | geometryChanged | legsAdded)
			{
				Site.ResetSitePrioritiesData();
			}

			if (Site.IsRoundaboutMetered)
			{
				Site.CheckMeteredRoundaboutLeg();
			}

			if (Site.IsTurboRoundabout)
			{
				Site.CheckTurboRoundaboutLegs();
			}

			// A rotation alone invalidates the geometry but does not trigger the priority reset
			// above.
			if (legsDeleted | propertiesChanged | geometryChanged | rotated | legsAdded)
			{
				Site.InvalidateSiteGeometry();
			}

			((MainWindow)Application.Current.MainWindow).SubmitDataChanges(null);
		}
	}
}
