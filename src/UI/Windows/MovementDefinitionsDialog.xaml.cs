/*
 * Snapshots a site's movement setup when the dialog's site is set, then checks edits against that
 * snapshot when changes are validated. On a site change it resets the movement control data and
 * records, for each origin/destination leg pair, whether a vehicle movement existed, which legs
 * had a U-turn before the intersection, and which movement classes were included. Updates to
 * movement existence or U-turn flags keep the current leg's U-turn state in step and refresh the
 * panels. Validation needs clean input and movements on every leg except one-way exits, and asks
 * the user before routes that use removed movements are queued in _routesToDelete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Windows;

public partial class MovementDefinitionsDialog
{
    // Store original Data for comparison
    private StructMovVehODControlDataForPriorities[,] _movControls;
    /// <summary>
    /// Indexed as [(int)Origin, (int)Destination]; pairs not among the site's possible movements
    /// stay false.
    /// </summary>
    private bool[,] _oldMovVehODExists;
    /// <summary>
    /// Indexed by origin leg; set only from same-leg (U-turn) movements.
    /// </summary>
    private bool[] _oldLegIsUTurnBeforeIntersections;
    /// <summary>
    /// Slot is MC_class - 1, so class 1 lands in slot 0 and MC_class must lie between 1 and 12.
    /// </summary>
    private bool[] _oldMovClassIncludeds;
    /// <summary>
    /// Rebuilt on every CheckDelMovOnRoute call; holds each affected route at most once.
    /// </summary>
    private readonly List<Route> _routesToDelete = [];

    public MovementDefinitionsDialog()
    {
        InitializeComponent();
    }

    protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        base.SitePropertyChanged(args);

        switch (Site)
        {
            case null:
                break;
            // site is changed from previous dialog - full reset
            default:
                // The reset runs before the snapshot, so the "old" data matches the reset state
                // rather than edits from a previous site.
                Site.ResetMovControlData();
                RefreshOldDialogData();
                break;
        }
    }

    protected override void DataPropertyUpdated(string dataObjectTypeName, object dataObject, string propertyName)
    {
        base.DataPropertyUpdated(dataObjectTypeName, dataObject, propertyName);

        switch (propertyName)
        {
            case "Exists":
            {
                switch (dataObjectTypeName)
                {
                    case "Movement_vehicle_od":
                    {
                        // On a segment site the leg's flag simply mirrors HasUTurn; on other sites
                        // it is left as set and only the notification is raised.
                        switch (Site.IsSegment)
                        {
                            case true:
                                switch (Site.CurrentLeg.HasUTurn)
                                {
                                    case true:
                                        Site.CurrentLeg.Is_uturn_before_intersection = true;
                                        break;
                                    case false:
                                        Site.CurrentLeg.Is_uturn_before_intersection = false;
                                        break;
                                }

                                break;
                        }

                        Site.CurrentLeg.NotifyUTurnChanged();
                        break;
                    }
                }

                movementIDsSlidePanel.Refresh();
                siteLayoutSlidePanel.Refresh();
                break;
            }
            // this property is specific - legs and uturns
            case "Is_uturn_before_intersection":
                // Only the layout panel is refreshed here, since movement IDs do not change with
                // this flag.
                Site.CurrentLeg.NotifyUTurnChanged();
                siteLayoutSlidePanel.Refresh();
                break;
        }
    }

    // Refresh old dialog data on site changing
    private void RefreshOldDialogData()
    {
        // Movement exists from leg to leg (old)
        _oldMovVehODExists = new bool[8, 8];

        // U turns (old)
        _oldLegIsUTurnBeforeIntersections = new bool[8];

        // Copy from new one to old one
        foreach (Movement_vehicle_od mvod in Site.PossibleMovementVehicleODs)
        {
            _oldMovVehODExists[(int)mvod.Origin, (int)mvod.Destination] = mvod.Exists;

            if (mvod.Origin == mvod.Destination)
            {
                // For example, a U-turn movement that exists on a leg whose
                // Is_uturn_before_intersection is false is stored as false.
                _oldLegIsUTurnBeforeIntersections[(int)mvod.Origin] = mvod.Exists && mvod.OriginLeg.Is_uturn_before_intersection;
            }
        }

        // Movement class delarations (old)
        _oldMovClassIncludeds = new bool[12];

        foreach (Movement_class mc in Site.CurrentVersionMovementClasses)
        {
            _oldMovClassIncludeds[mc.MC_class - 1] = mc.Is_included;
        }

        _movControls = Site.GetMovVehODControlDataForPriorities();
    }

    protected override bool DoValidateChanges()
    {
        // Input validation
        switch (HasInputError(this))
        {
            case true:
                return false;
        }

        // No movements defined
        if (!MovementsExistCheck())
        {
            return false;
        }

        // check is there movement deleted that was part of route
        return CheckDelMovOnRoute();
    }

    /// <summary>
    /// Returns true when no removed movement lies on a route, or when the user agrees to delete the
    /// affected routes.
    /// </summary>
    private bool CheckDelMovOnRoute()
    {
        // is any removed movement part of a route
        bool routeEffected = false;

        _routesToDelete.Clear();
        HashSet<EffectedOD> effectedODs = EffectedODFactory.CreateEffectedODHashSet();

        // is there anything to check
        switch (CheckMovRemoved(effectedODs))
        {
            case false:
                return true;
        }

        // go through all projects networks routes
        foreach (Route route in from n in Site.Project.AllNetworks
                 where n.NetworkSites.Any(s => s.Site == Site)
                 from r in n.Routes
                 select r)
        {
            // go trough all route sites 
            foreach (RouteNwSite rSite in from s in route.RouteNwSites
                     where s.NetworkSite.Site == Site
                     select s)
            {
                // check is movement is part of any route
                bool checkInclMovRemaineder = effectedODs.Any
                    (od => route.GetIsPartOfAnyRouteForLegODRoute(od.Origin,
                               od.Destination,
                               rSite.Rank, Site)
                        && route.GetIsPartOfAnyRouteForLegODRemainderRoute(od.Origin,
                            od.Destination,
                            rSite.Rank, Site));

                // An OD counts only when both the route check and the remainder-route check are
                // true at this site's rank in the route.
                switch (checkInclMovRemaineder)
                {
                    case false:
                        continue;
                }

                routeEffected = true;

                // if not already added to delete once
                switch (_routesToDelete.Contains(route))
                {
                    case false:
                        _routesToDelete.Add(route);
                        break;
                }

                // One matching occurrence of the site is enough to mark the route, so the
                // remaining occurrences are skipped.
                break;
            }
        }

        // Answering No fails validation; Yes passes it and leaves the affected routes in
        // _routesToDelete.
        return !routeEffected
               || MessageBox.Show(TryFindResource("dialogtextMovementDefinitionsRouteDeletion") as string, "Route Deletion",
                   MessageBoxButton.YesNo, MessageBoxImage.Warning)
               == MessageBoxResult.Yes;
    }

    // ReSharper disable once CognitiveComplexity
    private bool CheckMovRemoved(HashSet<EffectedOD> effectedODs)
    {
        bool result = false;

        // old data is empty
        switch (_oldMovVehODExists is null || _oldMovVehODExists.Length == 0)
        {
            // Without a snapshot, no movement can be treated as removed.
            case true:
                return false;
        }

        // go through all mov. vehicle ods ... check changes
        foreach (Movement_vehicle_od mvod in Site.Movement_vehicle_ods)
        {
            // The four cases: existing before and now is skipped here; missing before, whether
            // existing now or not, is skipped below; only existing before but not now is recorded
            // as removed.
            switch (mvod.Exists)
            {
                case true
                    when _oldMovVehODExists[(int)mvod.Origin, (int)mvod.Destination] == mvod.Exists:
                    continue;
            }

            switch (_oldMovVehODExists[(int)mvod.Origin, (int)mvod.Destination])
            {
                // change means removing
                // take effected OD consider only removing
                case false:
                    continue;
            }

            // Result is true when at least one removal was added to the set.
            result = true;
            effectedODs.Add(new EffectedOD()
                            {
                                Origin = mvod.Origin,
                                Destination = mvod.Destination
                            });
        }

        return result;
    }

    private bool MovementsExistCheck()
    {
        foreach (Leg leg in Site.SortedLegs)
        {
            // At least one OD movement must be defined for each leg
            switch (leg.SortedExistingMovVehODs.Any())
            {
                // Stops at the first leg without movements, switching to the movement tab first so
                // the message's leg can be fixed there; one-way exit legs may have none.
                case false when !leg.IsOneWayExit:
                    tabitemMovementDefs.Focus();
                    MessageBox.Show(
                        string.Format(Application.Current.TryFindResource("dialogtextMovementDefinitionsNoMovsMessage") as string,
                            leg.OrientationName),
                        string.Format(Application.Current.TryFindResource("dialogtextNoMovDefsError") as string, Site.Name),
                        MessageBoxButton.OK, MessageBoxImage.Warning);
                    return false;
            }
        }

        return true;
    }
}
