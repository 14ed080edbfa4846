using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Resources;

namespace AlroVex.SI.Data
{
    public partial class Network
    {
        #region Movement classes

        /// <summary>
        /// The movement classes included at any site of the network.
        /// </summary>
        public IEnumerable<int> IncludedMCClasses
        {
            get
            {
                return NetworkSites.Where(ns => ns.Site != null)
                    .SelectMany(ns => ns.Site.IncludedMovementClasses.Select(m => m.MC_class))
                    .Distinct().OrderBy(c => c).ToList();
            }
        }

        /// <summary>
        /// As IncludedMCClasses, with the class that stands for all movement classes.
        /// </summary>
        public IEnumerable<int> IncludedMCClassesWithAllMC
        {
            get
            {
                return NetworkSites.Where(ns => ns.Site != null)
                    .SelectMany(ns => ns.Site.IncludedMovementClassesWithAllMC.Select(m => m.MC_class))
                    .Distinct().OrderBy(c => c).ToList();
            }
        }

        /// <summary>
        /// The included classes that the volume bin of the network's scheme also holds.
        /// </summary>
        public IEnumerable<int> IncludedMCClassesIntersectBin
        {
            get
            {
                AssignVolumeBin bin = AssignScheme?.VolumeBin;
                if (bin == null)
                    return IncludedMCClasses;
                return IncludedMCClasses.Intersect(bin.IncludedVolumeMCs.Select(m => m.MCClass)).ToList();
            }
        }

        public IEnumerable<int> IncludedMCClassesIntersectBinPlusAllMC
        {
            get
            {
                IEnumerable<int> all = IncludedMCClassesWithAllMC.Except(IncludedMCClasses);
                return all.Concat(IncludedMCClassesIntersectBin).Distinct().OrderBy(c => c).ToList();
            }
        }

        /// <summary>
        /// The classes shown by the multi-route outputs, as chosen by the display and summary
        /// options: one class, or all included classes.
        /// </summary>
        public IEnumerable<int> IncludedMCClasses_MultiRoutes_OutputOptionApproach
        {
            get { return MultiRoutesClasses(MultiRoutesDisplayOption, MultiRoutesDisplayMCClass, IncludedMCClasses); }
        }

        public IEnumerable<int> IncludedMCClasses_MultiRoutes_OutputOptionSite
        {
            get { return MultiRoutesClasses(MultiRoutesSummaryOption, MultiRoutesSummaryMCClass, IncludedMCClasses); }
        }

        public IEnumerable<int> IncludedMCClassesWithAllMC_MultiRoutes_OutputOptionSite
        {
            get { return MultiRoutesClasses(MultiRoutesSummaryOption, MultiRoutesSummaryMCClass, IncludedMCClassesWithAllMC); }
        }

        public IEnumerable<int> IncludedMCClasses_MultiRoutes_OutputOptionApproach_Signalised
        {
            get { return ClassesAtSites(IncludedMCClasses_MultiRoutes_OutputOptionApproach, true); }
        }

        public IEnumerable<int> IncludedMCClasses_MultiRoutes_OutputOptionApproach_Unsignalised
        {
            get { return ClassesAtSites(IncludedMCClasses_MultiRoutes_OutputOptionApproach, false); }
        }

        public IEnumerable<int> IncludedMCClasses_MultiRoutes_OutputOptionSite_Signalised
        {
            get { return ClassesAtSites(IncludedMCClasses_MultiRoutes_OutputOptionSite, true); }
        }

        public IEnumerable<int> IncludedMCClasses_MultiRoutes_OutputOptionSite_Unsignalised
        {
            get { return ClassesAtSites(IncludedMCClasses_MultiRoutes_OutputOptionSite, false); }
        }

        /// <summary>
        /// Option 1 shows the one class chosen, any other option every class given.
        /// </summary>
        internal static IEnumerable<int> MultiRoutesClasses(int option, int mcClass, IEnumerable<int> classes)
        {
            if (option == 1)
                return classes.Where(c => c == mcClass).ToList();
            return classes.ToList();
        }

        private IEnumerable<int> ClassesAtSites(IEnumerable<int> classes, bool signalised)
        {
            HashSet<int> atSites = new HashSet<int>(NetworkSites.Where(ns => ns.Site != null && ns.IsSignalised == signalised)
                .SelectMany(ns => ns.Site.IncludedMovementClasses.Select(m => m.MC_class)));
            return classes.Where(atSites.Contains).ToList();
        }

        /// <summary>
        /// The network settings of the included movement classes; a class without settings gets
        /// them from the model.
        /// </summary>
        public IEnumerable<Network_mc> IncludedNetworkMCs
        {
            get
            {
                foreach (int mcClass in IncludedMCClasses)
                {
                    if (!Network_mcs.Any(m => m.MC_class == mcClass))
                    {
                        Network_mc networkMC = new Network_mc { MC_class = mcClass };
                        networkMC.SetDefaultValuesFromModel(Model);
                        networkMC.Network = this;
                    }
                }
                HashSet<int> included = new HashSet<int>(IncludedMCClasses);
                return Network_mcs.Where(m => included.Contains(m.MC_class)).OrderBy(m => m.MC_class).ToList();
            }
        }

        #endregion

        #region Analysis settings

        /// <summary>
        /// The analysis settings (demand and sensitivity) of the network.
        /// </summary>
        public Analysis AnalysisData
        {
            get
            {
                AlroVex.SI.Entities.ProjectDB.Analysis record = Entity.Analyses.FirstOrDefault();
                if (record == null)
                {
                    record = new AlroVex.SI.Entities.ProjectDB.Analysis { Project = Project?.Entity };
                    Entity.Analyses.Add(record);
                }
                if (_AnalysisData == null || _AnalysisData.Entity != record)
                    _AnalysisData = new Analysis(record) { _Network = this };
                return _AnalysisData;
            }
        }

        private Analysis _AnalysisData;

        /// <summary>
        /// The result target of the network's demand and sensitivity analysis (the one for
        /// neither a site nor a route).
        /// </summary>
        public NetworkResultTarget NetworkResultTarget_DemandSensitivity
        {
            get { return NetworkResultTargets.FirstOrDefault(t => t.Entity.NetworkSite == null && t.Entity.Route == null); }
        }

        public bool isLOSMethodDelayBased
        {
            get { return (enumSILOSMethods)Site_los_method != enumSILOSMethods.DegreeOfSaturation; }
        }

        /// <summary>
        /// The percentile of the back of queue used by the calculations.
        /// </summary>
        public int PercentileQueueForCalculation
        {
            get { return Percentile_queue; }
        }

        public bool HasRunningPedDiagonal
        {
            get { return NetworkSites.Any(ns => ns.Site != null && ns.Site.HasRunningPedDiagonal); }
        }

        public bool HasRunningPedsOnLeg
        {
            get { return NetworkSites.Any(ns => ns.Site != null && ns.Site.HasRunningPedsOnLeg); }
        }

        public bool HasRunningPedsOnSignalSite
        {
            get { return NetworkSites.Any(ns => ns.IsSignalised && ns.Site.HasRunningPedsOnLeg); }
        }

        #endregion

        #region Unit strings

        private bool IsMetric
        {
            get { return Units == (int)enumUnits.Metric; }
        }

        public string stringDistanceUnitWord
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_M" : "unitstring_Ft"); }
        }

        /// <summary>
        /// The word of the unit the travel times are given in (seconds in every unit system).
        /// </summary>
        public string TimeUnitDisplay
        {
            get { return SIResourceManager.GetStringResource("unitstring_Sec"); }
        }

        public string stringSpeedUnit
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_Km_H" : "unitstring_Mph"); }
        }

        public string stringFuelUnitWord
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_L" : "unitstring_Gal"); }
        }

        public string stringFuelPerHourUnit
        {
            get { return SIResourceManager.GetStringResource(IsMetric ? "unitstring_L_H" : "unitstring_Gal_H"); }
        }

        /// <summary>
        /// "Percentile Back of Queue" with the network's percentile, e.g. "95% Back of Queue".
        /// </summary>
        public string stringPercentBackOfQueue
        {
            get { return string.Format("{0}% Back of Queue", PercentileQueueForCalculation); }
        }

        public string stringOrganisationName
        {
            get { return string.IsNullOrEmpty(Modified_by_company) ? Created_by_company : Modified_by_company; }
        }

        /// <summary>
        /// The unit of a numeric data item, by the item's resource name, in the network's units.
        /// </summary>
        public string GetNumericDataItemsUnitsString(string itemName)
        {
            string suffix = IsMetric ? "_units_SI" : "_units_US";
            return SIResourceManager.GetStringResource(itemName + suffix) ?? SIResourceManager.GetStringResource(itemName + "_units");
        }

        #endregion

        #region Map

        /// <summary>
        /// Selects the network for the map view.
        /// </summary>
        public void ShowNetworkOnMap()
        {
            IsSelectedInMapView = true;
            SendPropertyChanged(nameof(IsSelectedInMapView));
        }

        #endregion

        #region Assignment schemes

        public HashSet<AssignSchemeFolder> AssignSchemeFolders
        {
            get
            {
                if (_AssignSchemeFolders == null)
                    _AssignSchemeFolders = new HashSet<AssignSchemeFolder>(Entity.AssignSchemeFolders.ToList().Select(e => new AssignSchemeFolder(e) { _Network = this }));
                return _AssignSchemeFolders;
            }
        }

        public bool HasAssignSchemesFolders
        {
            get { return AssignSchemeFolders.Any(); }
        }

        /// <summary>
        /// The assignment scheme of the network (the first of its folders).
        /// </summary>
        public AssignScheme AssignScheme
        {
            get { return AssignSchemeFolders.OrderBy(f => f.Position).SelectMany(f => f.SortedAssignSchemes).FirstOrDefault(); }
        }

        public AssignSchemeFolder AddNewAssignSchemeFolder()
        {
            return AddNewAssignSchemeFolder(null);
        }

        public AssignSchemeFolder AddNewAssignSchemeFolder(string name)
        {
            AssignSchemeFolder folder = new AssignSchemeFolder();
            folder.Name = name ?? Project.GetNewUniqueName("Scheme folder", AssignSchemeFolders.Select(f => f.Name));
            folder.Position = AssignSchemeFolders.Count;
            folder.Network = this;
            return folder;
        }

        #endregion
    }
}
