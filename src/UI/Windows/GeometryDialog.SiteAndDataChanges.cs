/*
 * Resets the dialog's change tracking whenever its site changes, then rebuilds it from the new
 * site. Added, removed and initial leg-item lists are kept per leg orientation. The initial lists
 * snapshot each leg's items, together with priority control data and per-lane-approach data taken
 * at reset time. Updates are routed through DataPropertyUpdated, which refreshes the current-item
 * highlight on selection changes and the U-turn state and slide panels otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Windows
{
    public partial class GeometryDialog
    {
        /// <summary>
        /// Called when property is changed.
        /// </summary>
        /// <param name="args">Event arguments.</param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);
            // Drops the old site's control snapshot; it is refilled by RefreshOldDialogData only
            // when a new site exists.
            _movControls = null;
            // Each list is emptied before the dictionary is cleared, so any other holder of a list
            // sees it empty too.
            foreach (List<Leg_item> list in _addedItemLists.Values)
                list.Clear();
            _addedItemLists.Clear();
            foreach (List<Leg_item> list in _removedItemLists.Values)
                list.Clear();
            _removedItemLists.Clear();
            foreach (List<Leg_item> list in _initialItemLists.Values)
                list.Clear();
            _initialItemLists.Clear();
            _addedIslandConnections.Clear();
            // Removed connection records lose their island and connection references before the
            // collection is dropped.
            foreach (GeoDialogIslandConnectionData island in _removedIslandConnections)
            {
                island.Island1 = null;
                island.Island2 = null;
                island.IslandConnection = null;
            }
            _removedIslandConnections.Clear();
            // With no site, all tracking stays empty and no update is raised.
            if (Site == null)
                return;
            foreach (Leg leg in Site.Legs)
                leg.CurrentLegItem = null;
            // Becomes null when the site includes no movement classes.
            Site.CurrentMC = Site.IncludedMovementClasses.FirstOrDefault();
            Site.ResetMovControlData();
            RefreshOldDialogData();
            _oldLaneApprDataDict = GetGeoDialogLaneApprDataDictionary();
            foreach (Leg leg in Site.SortedLegs)
            {
                // Add throws if two sorted legs share an orientation, so orientations must be
                // unique per leg.
                _addedItemLists.Add(leg.Orientation, new List<Leg_item>());
                _removedItemLists.Add(leg.Orientation, new List<Leg_item>());
                _initialItemLists.Add(leg.Orientation, new List<Leg_item>());
                foreach (Leg_item item in leg.Leg_items)
                    _initialItemLists[leg.Orientation].Add(item);
            }
            // Passing "CurrentLeg" takes the highlight branch below, not the slide panel refresh.
            DataPropertyUpdated("Site", Site, "CurrentLeg");
        }

        /// <summary>Called when data property is updated.</summary>
        /// <param name="dataObjectTypeName">Type of the data object.</param>
        /// <param name="dataObject">The data object.</param>
        /// <param name="propertyName">Name of the property.</param>
        protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
        {
            if (Site != null)
            {
                if (propertyName == "CurrentLeg" || propertyName == "CurrentLegItem")
                {
                    // With no current leg the previous highlight is left as it was.
                    if (Site.CurrentLeg != null)
                        Site.CurrentLegItems_ForHighlight = new[] { Site.CurrentLeg.CurrentLegItem };
                }
                else
                {
                    Site.CurrentLeg?.NotifyUTurnChanged();
                    UpdateSlidePanels();
                }
            }
            // The base handler runs for every property, even when no site is set.
            base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);
        }

        /// <summary>Refreshes the old dialog data.</summary>
        private void RefreshOldDialogData() {_movControls = Site.GetMovVehODControlDataForPriorities(); }

        /// <summary>Gets the geo dialog lane appr data dictionary.</summary>
        /// <returns><c>Lane_approach</c> to <c>GeoDialogLaneApproachData</c> dictionary.</returns>
        private Dictionary<Lane_approach, GeoDialogLaneApproachData> GetGeoDialogLaneApprDataDictionary()
        {
            Dictionary<Lane_approach, GeoDialogLaneApproachData> result = new();
            if (Site != null)
                foreach (Lane_approach laneAppr in Site.SortedLegs.SelectMany(l => l.SortedApproachLanes).Select(l => l.LaneApproach))
                    result.Add(laneAppr, new GeoDialogLaneApproachData(laneAppr));
            return result;
        }
    }
}
