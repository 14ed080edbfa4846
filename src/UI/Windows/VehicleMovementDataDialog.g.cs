#pragma warning disable CS1591

namespace AlroVex.SI.UI.Windows {
    
    
    /// <summary>
    /// VehicleMovementDataDialog
    /// </summary>
    public partial class VehicleMovementDataDialog : AlroVex.SI.UI.Controls.MasterSiteBasedDialog, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector {
        [global::System.Serializable()]
        private sealed partial class StaticLambdas {
            internal global::AlroVex.SI.Data.Site SelectSite1(global::AlroVex.SI.Data.NetworkSite ns) {
                return ns.Site;
            }
            internal bool IsSiteCompatible1(global::AlroVex.SI.Data.Site s) {
                return s.IsInputDataCompatible;
            }
            internal global::System.Collections.Generic.IEnumerable<global::AlroVex.SI.Data.NetworkSite> SelectNetworkSites1(global::AlroVex.SI.Data.Network n) {
                return n.SortedNetworkSites;
            }
            internal global::AlroVex.SI.Data.Site SelectSite2(global::AlroVex.SI.Data.NetworkSite ns) {
                return ns.Site;
            }
            internal bool IsSiteCompatible2(global::AlroVex.SI.Data.Site s) {
                return s.IsInputDataCompatible;
            }
            internal global::System.Collections.Generic.IEnumerable<global::AlroVex.SI.Data.NetworkSite> SelectNetworkSites2(global::AlroVex.SI.Data.Network n) {
                return n.SortedNetworkSites;
            }
            internal global::AlroVex.SI.Data.Site SelectSite3(global::AlroVex.SI.Data.NetworkSite ns) {
                return ns.Site;
            }
            internal bool IsSiteCompatible3(global::AlroVex.SI.Data.Site s) {
                return s.IsInputDataCompatible;
            }
            internal global::System.Collections.Generic.IEnumerable<global::AlroVex.SI.Data.NetworkSite> SelectNetworkSites3(global::AlroVex.SI.Data.Network n) {
                return n.SortedNetworkSites;
            }
            internal global::AlroVex.SI.Data.Site SelectSite4(global::AlroVex.SI.Data.NetworkSite ns) {
                return ns.Site;
            }
            internal bool IsSiteCompatible4(global::AlroVex.SI.Data.Site s) {
                return s.IsInputDataCompatible;
            }
        }
        private sealed class LaneMovementFilter {
            public AlroVex.SI.Data.Movement_vehicle_od mvod;
            public global::System.Func<AlroVex.SI.Data.Lane_approach_movement, bool> movementPredicate;
            
            internal bool LaneHasMovement(AlroVex.SI.Data.Lane l) {
                    System.Collections.Generic.HashSet<AlroVex.SI.Data.Lane_approach_movement> cv = l.LaneApproach.Lane_approach_movements;
                    System.Func<AlroVex.SI.Data.Lane_approach_movement, bool> cy = movementPredicate;
                    if ((cy == null)) {
                        movementPredicate = cy = new System.Func<AlroVex.SI.Data.Lane_approach_movement, bool>(IsMatchingMovement);
                    }
                    return System.Linq.Enumerable.Any<AlroVex.SI.Data.Lane_approach_movement>(cv, cy);
            }
            internal bool IsMatchingMovement(AlroVex.SI.Data.Lane_approach_movement la) {
                    if (!ReferenceEquals(la.MovementVehOD, mvod)) {
                        return false;
                    }
                    return la.AnyMCExists;
            }
        }
        private sealed class LaneMovementClassFilter {
            public AlroVex.SI.Data.Movement_vehicle_od mvod;
            public AlroVex.SI.Data.Movement_vehicle_od_mc mvod_mc;
            public global::System.Func<AlroVex.SI.Data.Lane_approach_movement_mc, bool> movementClassPredicate;
            public global::System.Func<AlroVex.SI.Data.Lane_approach_movement, bool> movementPredicate;
            
            internal bool LaneHasMovementClass(AlroVex.SI.Data.Lane l) {
                    System.Collections.Generic.HashSet<AlroVex.SI.Data.Lane_approach_movement> cv = l.LaneApproach.Lane_approach_movements;
                    System.Func<AlroVex.SI.Data.Lane_approach_movement, bool> cy = movementPredicate;
                    if ((cy == null)) {
                        movementPredicate = cy = new System.Func<AlroVex.SI.Data.Lane_approach_movement, bool>(IsMatchingMovement);
                    }
                    return System.Linq.Enumerable.Any<AlroVex.SI.Data.Lane_approach_movement>(cv, cy);
            }
            internal bool IsMatchingMovement(AlroVex.SI.Data.Lane_approach_movement la) {
                    if (!ReferenceEquals(la.MovementVehOD, mvod)) {
                        return false;
                    }
                    System.Collections.Generic.IEnumerable<AlroVex.SI.Data.Lane_approach_movement_mc> cw = la.CurrentVersionLaneApproachMovementMCs;
                    System.Func<AlroVex.SI.Data.Lane_approach_movement_mc, bool> cz = movementClassPredicate;
                    if ((cz == null)) {
                        movementClassPredicate = cz = new System.Func<AlroVex.SI.Data.Lane_approach_movement_mc, bool>(IsMatchingMovementClass);
                    }
                    if (!System.Linq.Enumerable.Any<AlroVex.SI.Data.Lane_approach_movement_mc>(cw, cz)) {
                        return false;
                    }
                    return la.AnyMCExists;
            }
            internal bool IsMatchingMovementClass(AlroVex.SI.Data.Lane_approach_movement_mc lamc) {
                    if (lamc.Exists) {
                        return ReferenceEquals(lamc.MovementVehODMC, mvod_mc);
                    }
                    return false;
            }
        }
        private sealed class SameClassFilter1 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            
            internal bool IsSameClass(AlroVex.SI.Resources.Model_movement_class mc) {
                return mc.MC_class == mov_mc.MC_class;
            }
        }
        private sealed class SameClassFilter2 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            
            internal bool IsSameClass(AlroVex.SI.Resources.Model_movement_class mc) {
                    return (mc.MC_class == mov_mc.MC_class);
            }
        }
        private sealed class ControlTypeFilter1 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog dialog;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class == mov_mc.MC_class)) {
                        return (m.Sitecontroltype == dialog.Site.Sitecontroltype);
                    }
                    return false;
            }
        }
        private sealed class ControlTypeFilter2 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog dialog;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == dialog.Site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder1 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter1 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder1 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder2 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter2 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder2 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder3 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter3 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder3 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder4 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter4 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder4 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SameClassFilter3 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            
            internal bool IsSameClass(AlroVex.SI.Resources.Model_movement_class mc) {
                return mc.MC_class == mov_mc.MC_class;
            }
        }
        private sealed class SiteHolder5 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter5 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder5 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder6 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter6 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder6 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder7 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter7 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder7 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class SiteHolder8 {
            public AlroVex.SI.Data.Site site;
        }
        private sealed class SiteControlTypeFilter8 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog.SiteHolder8 siteHolder;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == siteHolder.site.Sitecontroltype);
            }
        }
        private sealed class ControlTypeFilter3 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog dialog;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == dialog.Site.Sitecontroltype);
            }
        }
        private sealed class ControlTypeFilter4 {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
            public VehicleMovementDataDialog dialog;
            
            internal bool IsSameClassAndControlType(AlroVex.SI.Resources.Model_movement_class_sitecontroltype m) {
                    if ((m.MC_class != mov_mc.MC_class)) {
                        return false;
                    }
                    return (m.Sitecontroltype == dialog.Site.Sitecontroltype);
            }
        }
        private sealed partial class MovementClassHolder {
            public AlroVex.SI.Data.Movement_vehicle_od_mc mov_mc;
        }
    }
}
