// Stand-in for the site analysis engine: it does not run the program's site model. It writes a new
// output set of the site (movements, legs and site totals by the plain model of StandInSiteModel)
// from the volumes of the analysed scenario: those of its volume set when it has one (matched by
// origin, destination and class), else the site's own. The volume of each movement class is turned
// into an hourly flow rate by the unit time for volumes, the peak flow factor and the flow scale.
// The output set's analysis method is the site's analysis option, whose runs StandInDemandAnalysis
// writes.
using System;
using System.Collections.Generic;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Data.SIDRUN;
using AlroVex.SI.DataEngines;
using AlroVex.SI.Resources;

namespace AlroVex.SI.SIDNET
{
    public class SiteEngine : ISiteEngine
    {
        /// <summary>
        /// Adds the site's new output set (the one Outputset_Mostrecent then gives) and writes the
        /// outputs into it; a site none of whose movements has a volume gets a warning message. A
        /// signalised site with no phase sequence is refused with an error.
        /// </summary>
        public void Process(Site site)
        {
            // The site on its own is a network site of no network: it has no connected legs.
            NetworkSite alone = new NetworkSite { Site = site };
            if (site.IsSignals && StandInSiteModel.SequenceInUse(alone) == null)
                throw new ESIDRUNProcessingCompletion(enumSIResourcesSIDRUNCompletionClass.ERROR, string.Format("Site {0}: the signals have no phase sequence.", site.Name));

            Outputset outputset = new Outputset
            {
                GeneratedByVersion = NetworkEngine.Version,
                GeneratedTime_string = NetworkEngine.Now,
                Analysis_method = site.AnalysisData.Analysis_option,
            };
            site.AddOutputset(outputset);

            if (!StandInDemandAnalysis.Write(alone, outputset, Flows(site)))
                site.AddSIDiagnostic(new SIDiagnostic { Message_type = SIDiagnostic.TypeWarning, Message_source = SIDiagnostic.SourceProcessing, Message = string.Format("Site {0}: no movement has a volume.", site.Name) });
        }

        /// <summary>
        /// The hourly flow rate of each class of each existing movement: volume x 60 / unit time
        /// x 100 / peak flow factor x flow scale / 100. With a volume set the volume, factors and
        /// unit time are the set's (a class volume in vehicles under every volume form; none for a
        /// class the set lacks).
        /// </summary>
        internal static Dictionary<Movement_vehicle_od, Dictionary<int, double>> Flows(Site site)
        {
            SiteVolumeBin bin = site.SelectedSiteScenario?.SelectedVolumeBin;
            double perHour = 60.0 / Math.Max(1, bin?.UnitTimeForVolumes ?? site.Unittimeforvolumes);
            return site.SortedExistingMovVehODs.ToDictionary(
                m => m,
                m => m.ExistingMovVehODMCs
                    .GroupBy(mc => mc.MC_class)
                    .ToDictionary(g => g.Key, g => g.Sum(mc =>
                    {
                        SiteVolumeMovVehODMC set = mc.RetrieveSiteVolumeMovVehODMCFromVolumeBin(bin);
                        double volume = bin == null ? mc.VolumeForSeparate : set == null ? 0 : set.VolumeForSeparate;
                        float peakFactor = set?.PeakFlowFactor ?? mc.Peak_flow_factor, flowScale = set?.FlowScale ?? mc.Flow_scale;
                        double peak = peakFactor > 0 ? peakFactor / 100.0 : 1.0;
                        double scale = flowScale > 0 ? flowScale / 100.0 : 1.0;
                        return volume * perHour / peak * scale;
                    })));
        }
    }
}
