using System.Linq;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports {
    /// <summary>
    /// A class holding some common report methods.
    /// </summary>
    internal static partial class ReportCommon {


        /// <summary>
        /// Adds table rows in a group about methods used to calculate roundabout LOS.
        /// </summary>
        /// <param name="site">A Site object.</param>
        /// <param name="losMethod">The selected LOS method.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowRoundaboutLOSMethod(Site site, int losMethod, TableRowGroup rowGroup) {

            // Non-roundabout sites add no row, whatever the method.
            if (site.IsRoundabout)
                switch ((enumSILOSMethods)losMethod) {
                    // Only these five methods produce the roundabout note. Other members, such as
                    // Delay_average_conflicting_flows, add no row.
                    case enumSILOSMethods.Delay_average:
                    case enumSILOSMethods.Delay_degreeOfSaturation_linear:
                    case enumSILOSMethods.Delay_degreeOfSaturation_exponential:
                    case enumSILOSMethods.Delay_degreeOfSaturation_critical_lane:
                    case enumSILOSMethods.DegreeOfSaturation:
                        addRow(string.Format(TryFindStringResource("reportLOSMethodDescrip_Roundabout"), site.ModelSetting.stringRouLOSMethod), rowGroup); break;
                }
        }


        /// <summary>
        /// Adds table rows in a group about cars-equivalent capacity models used to calculate roundabout capacity.
        /// </summary>
        /// <param name="site">A Site object.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowRoundaboutCapacityModel(Site site, TableRowGroup rowGroup) {

            // Only roundabouts report this model. The call is a no-op for other site types.
            if (site.IsRoundabout)
                addRow(string.Format(TryFindStringResource("reportRouCapacityModel"), site.ModelSetting.stringRouCapacityModel), rowGroup);
        }


        /// <summary>
        /// Adds table rows in a group about cars-equivalent capacity models used to calculate TWSC capacity.
        /// </summary>
        /// <param name="site">A Site object.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowTWSCCapacityModel(Site site, TableRowGroup rowGroup) {

            // Only sign-controlled sites get a capacity model row.
            if (site.IsSignControlled) {
                string strCapacityModel;

                // The US model selects the alternate label resource, and every other model selects
                // the default one. Both are formatted into the same template.
                if (site.Model.Is_UM_US_Model)
                    strCapacityModel = string.Format(TryFindStringResource("reportSignControlCapacityModel"), TryFindStringResource("dialogtextAMSRoundaboutCapacityMethodAlternate_0"));
                else
                    strCapacityModel = string.Format(TryFindStringResource("reportSignControlCapacityModel"), TryFindStringResource("dialogtextAMSRoundaboutCapacityMethod_0"));

                addRow(strCapacityModel, rowGroup);
            }
        }

        /// <summary>
        /// Adds a table row in a group about 'Probability of blocked lane' used to calculate the lane blockage factor.
        /// </summary>
        /// <param name="nwSite">A NetworkSite object.</param>
        /// <param name="rowGroup">The row group the row is to be added to.</param>
        public static void AddBlockageTolerance(NetworkSite nwSite, TableRowGroup rowGroup) {

            Site site = nwSite.Site;
            // The site's minimum blockage probability is formatted into the footnote as the
            // tolerance applied.
            addRow(string.Format(TryFindStringResource("reportLaneBlockageFootnote_0"), site.SiteModelParameter.Min_prob_blockage), rowGroup);
        }


        /// <summary>
        /// Adds the table rows in a group about the lane blockage factor (BF) used in modelling lane blockage.
        /// </summary>
        /// <param name="hasUserSpecifiedValue">True if the user has specified a BF value to try in the 'Sensitivity Analysis' dialog box, or false otherwise.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddLaneBlockageFactorMessage(bool hasUserSpecifiedValue, TableRowGroup rowGroup) {

            string msg;

            // The user-specified text is chosen when a blockage factor was entered for sensitivity
            // analysis. Otherwise the default footnote is used.
            if (hasUserSpecifiedValue)
                msg = TryFindStringResource("reportLaneBlockageFootnote_2");
            else
                msg = TryFindStringResource("reportLaneBlockageFootnote_1");

            addRow(msg, rowGroup);
        }


        /// <summary>
        /// Add the table row in a group about the gap acceptance capacity used in HCM 2000.
        /// </summary>
        /// <param name="site">A Site Object.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowGapAcceptanceCapacity(Site site, TableRowGroup rowGroup) {
            // Always overwritten on every path that reaches addRow.
            string strGap = "";

            // AWS sites get no gap acceptance row at all.
            if (site.IsAWS)
                return;

            if (site.IsRoundabout) {
                // Capacity models 1 and 2 always report the HCM gap acceptance text rather than
                // the site's Gap_acceptance_capacity setting. The HCM text is placed into the
                // template first, and the result is then formatted again with the roundabout
                // capacity model name. So any braces in the HCM text act as placeholders, and any
                // placeholder above {0} throws a FormatException.
                if (site.ModelSetting.Rou_capacity_model == 1 || site.ModelSetting.Rou_capacity_model == 2)
                    strGap = string.Format(string.Format(TryFindStringResource("reportGapAcceptanceCapacity"), TryFindStringResource("dialogtextAMSComboGapAcceptCapacity_HCM")), site.ModelSetting.stringRouCapacityModel);
                else
                    strGap = string.Format(TryFindStringResource("reportGapAcceptanceCapacity"), TryFindStringResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity));
            } else
                strGap = string.Format(TryFindStringResource("reportGapAcceptanceCapacity"), TryFindStringResource("dialogtextAMSComboGapAcceptCapacity_" + site.ModelSetting.Gap_acceptance_capacity));

            addRow(strGap, rowGroup);
        }


        /// <summary>
        /// Exactly one of the two short-lane notes is always added, chosen by the site's own
        /// setting.
        /// </summary>
        public static void AddRowShortLaneQueueStorageRatio(Site site, TableRowGroup rowGroup) {

            if (site.ModelSetting.Shortlane_queue_storage_ratio_incl)
                addRow(TryFindStringResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio"), rowGroup);
            else
                addRow(TryFindStringResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio"), rowGroup);
        }


        /// <summary>
        /// Network counterpart of the site version. The test is inverted but the mapping is the
        /// same: when the flag is true, the "included" note is added.
        /// </summary>
        public static void AddRowShortLaneQueueStorageRatio(Network network, TableRowGroup rowGroup) {

            // The network-wide flag is used here, not each site's setting.
            if (!network.IsShortlaneQueueStorageRatioIncl)
                addRow(TryFindStringResource("movementDisplayNote_ShortLaneNotIncludedInDeterminingApproachQueueStorageRatio"), rowGroup);
            else
                addRow(TryFindStringResource("movementDisplayNote_ShortLaneIncludedInDeterminingApproachQueueStorageRatio"), rowGroup);
        }


        /// <summary>
        /// For a common control group, the network-level counterpart of the site gap acceptance
        /// note.
        /// </summary>
        public static void AddRowGapAcceptanceCapacity(NetworkCCG ccg, TableRowGroup rowGroup) {
            string strGap = "";

            // One distinct setting across the group gives the shared model. An empty group counts
            // 0 and takes the "differing" text, so FirstOrDefault below never sees an empty
            // sequence.
            if (ccg.SortedNetworkSites.Select(ns => ns.Site.ModelSetting.Gap_acceptance_capacity).Distinct().Count() == 1)
                strGap = string.Format(TryFindStringResource("reportGapAcceptanceCapacity"), TryFindStringResource("dialogtextAMSComboGapAcceptCapacity_" + ccg.SortedNetworkSites.FirstOrDefault().Site.ModelSetting.Gap_acceptance_capacity));
            else
                strGap = TryFindStringResource("reportGapAcceptanceCapacityCCGDiffering");

            addRow(strGap, rowGroup);
        }


        /// <summary>
        /// Adds a table row in a group containing the High Vehicle Percent Note.
        /// </summary>
        /// <param name="rowGroup">The row group the rows are to be added to.</param>
        public static void AddRowHVPercentNote(TableRowGroup rowGroup) {

            // With no arguments, string.Format still parses the resource. Doubled braces collapse
            // to single braces, and a {0} placeholder would throw a FormatException.
            addRow(string.Format(TryFindStringResource("reportHVPercentNote")), rowGroup);
        }

        /// <summary>
        /// Adds a table row in a group containing the Arrival Flows Note 2.
        /// </summary>
        /// <param name="rowGroup">The row group the rows are to be added to.</param>
        public static void AddArrivalFlowsNote2(TableRowGroup rowGroup) { 

            // Same parsing as the HV note. The resource must not contain placeholders.
            addRow(string.Format(TryFindStringResource("reportArrivalFlowsNote")), rowGroup);
        }

        /// <summary>
        /// Adds a table row in a group containing the Arrival Flows Note 3.
        /// </summary>
        /// <param name="rowGroup">The row group the rows are to be added to.</param>
        public static void AddArrivalFlowsNote3(TableRowGroup rowGroup) {  

            // Same parsing as the HV note. The resource must not contain placeholders.
            addRow(string.Format(TryFindStringResource("reportLaneBlockageArrivalFlowsNote")), rowGroup);
        }


        /// <summary>
        /// Adds the table row about Pedestrian LOS.
        /// </summary>
        /// <param name="site">A Site object.</param>
        /// <param name="rowGroup">The row group the rows are to be added to.</param>
        public static void AddRowPedestrianLOS(Site site, TableRowGroup rowGroup) {

            // The pedestrian LOS note is added only for signalised sites that have running
            // pedestrian movements. Other site types add nothing.
            if (site.IsSignals && site.HasRunningMovementPeds)
                addRow(TryFindStringResource("reportLOSMethodDescrip_Ped"), rowGroup);
        }


        /// <summary>
        /// Adds table rows for 'N/A' values in lane summary tables for selected sites.
        /// </summary>
        /// <param name="site">A Site object containing the desired information.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowLaneSummaryLOSValuesNA(Site site, TableRowGroup rowGroup) {
            // A standalone site uses its own model setting to decide whether the LOS method is
            // delay-based.
            AddRowLaneSummaryLOSValuesNA(site.ModelSetting.isLOSMethodDelayBased, site.Sitetype, rowGroup);
        }


        /// <summary>
        /// Adds table rows for 'N/A' values in lane summary tables for selected sites.
        /// </summary>
        /// <param name="nwSite">A NetworkSite object containing the desired information.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowLaneSummaryLOSValuesNA(NetworkSite nwSite, TableRowGroup rowGroup) {
            // A network site follows the network's LOS method, not the method stored on its own
            // site.
            AddRowLaneSummaryLOSValuesNA(nwSite.Network.isLOSMethodDelayBased, nwSite.Site.Sitetype, rowGroup);
        }


        /// <summary>
        /// Adds table rows for 'N/A' values in lane summary tables for selected sites.
        /// </summary>
        /// <param name="isLOSMethodDelayBased">Set true if the LOS method is delay-based, or false if degree-of-saturation-based.</param>
        /// <param name="siteType">The type of the site from the enumSIIntersectionTypes enumeration.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowLaneSummaryLOSValuesNA(bool isLOSMethodDelayBased, enumSIIntersectionTypes siteType, TableRowGroup rowGroup) {

            // Degree-of-saturation-based methods never add an N/A row. Under delay-based methods,
            // only the two TWSC types add one.
            if (isLOSMethodDelayBased)
                switch (siteType) {
                    case enumSIIntersectionTypes.TWSC3L:
                    case enumSIIntersectionTypes.TWSC4L:
                        addRow(TryFindStringResource("reportTWSCLOSNA"), rowGroup);
                        break;
                }
        }


        /// <summary>
        /// Adds table rows for 'N/A' values in movement summary tables for selected sites.
        /// <param name="site">A Site object containing the desired information.</param>
        /// </summary>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowMovementLOSValuesNA(Site site, TableRowGroup rowGroup) {
            AddRowMovementLOSValuesNA(site.ModelSetting.isLOSMethodDelayBased, site.Sitetype, rowGroup);
        }


        /// <summary>
        /// Adds table rows for 'N/A' values in movement summary tables for selected sites.
        /// <param name="nwSite">A NetworkSite object containing the desired information.</param>
        /// </summary>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowMovementLOSValuesNA(NetworkSite nwSite, TableRowGroup rowGroup) {
            // A network site follows the network's LOS method, not the method stored on its own
            // site.
            AddRowMovementLOSValuesNA(nwSite.Network.isLOSMethodDelayBased, nwSite.Site.Sitetype, rowGroup);
        }


        /// <summary>
        /// Adds table rows for 'N/A' values in movement summary tables for selected sites.
        /// </summary>
        /// <param name="isLOSMethodDelayBased">Set true if the LOS method is delay-based, or false if degree-of-saturation-based.</param>
        /// <param name="siteType">The type of the site from the enumSIIntersectionTypes enumeration.</param>
        /// <param name="rowGroup">The table row group the rows are to be added to.</param>
        public static void AddRowMovementLOSValuesNA(bool isLOSMethodDelayBased, enumSIIntersectionTypes siteType, TableRowGroup rowGroup) {

            // Kept in step with the lane summary version. Both emit the same TWSC N/A text under
            // the same conditions.
            if (isLOSMethodDelayBased)
                switch (siteType) {
                    case enumSIIntersectionTypes.TWSC3L:
                    case enumSIIntersectionTypes.TWSC4L:
                        addRow(TryFindStringResource("reportTWSCLOSNA"), rowGroup);
                        break;
                }
        }


        /// <summary>
        /// Adds a table row containing LOS values for each input lane.
        /// </summary>
        /// <param name="site">A Site object.</param>
        /// <param name="rowGroup">The row group the row is to be added to.</param>
        public static void AddRowLaneSummaryLOSValues(Site site, TableRowGroup rowGroup) {
            // A standalone site reports the LOS method from its own model setting.
            AddRowLaneSummaryLOSValues(site.ModelSetting.Los_method, rowGroup);
        }


        /// <summary>
        /// Network sites take the network-level Site_los_method, so all sites in the network show
        /// the same lane LOS note.
        /// </summary>
        public static void AddRowLaneSummaryLOSValues(NetworkSite nwSite, TableRowGroup rowGroup) {
            AddRowLaneSummaryLOSValues(nwSite.Network.Site_los_method, rowGroup);
        }


        /// <summary>
        /// Adds a table row containing LOS values for each input lane.
        /// </summary>
        /// <param name="ccg">A NetworkCCG object.</param>
        /// <param name="rowGroup">The row group the rows are to be added to.</param>
        public static void AddRowLaneSummaryLOSValues(NetworkCCG ccg, TableRowGroup rowGroup) {
            // A common control group also uses the network-level method.
            AddRowLaneSummaryLOSValues(ccg.Network.Site_los_method, rowGroup);
        }


        /// <summary>
        /// Adds a table row containing LOS values for each input lane.
        /// </summary>
        /// <param name="losMethod">A LOS method whose value is an member of the enumSILOSMethods enumeration.</param>
        /// <param name="rowGroup">The row group the rows are to be added to.</param>
        public static void AddRowLaneSummaryLOSValues(int losMethod, TableRowGroup rowGroup) {

            // Any value not listed, including an out-of-range int, falls to the
            // degree-of-saturation text through default. The pure degree-of-saturation case is
            // listed only to make that explicit.
            switch ((enumSILOSMethods)losMethod) {
                case enumSILOSMethods.Delay_average:
                case enumSILOSMethods.Delay_average_conflicting_flows:
                    addRow(TryFindStringResource("reportLaneSummaryLOSAvg"), rowGroup);
                    break;

                case enumSILOSMethods.Delay_degreeOfSaturation_exponential:
                case enumSILOSMethods.Delay_degreeOfSaturation_critical_lane:
                case enumSILOSMethods.Delay_degreeOfSaturation_linear:
                case enumSILOSMethods.Delay_degreeOfSaturation_linearAlternate:
                    addRow(TryFindStringResource("reportLaneSummaryLOSAvgDegSat"), rowGroup);
                    break;

                case enumSILOSMethods.DegreeOfSaturation:
                default:
                    addRow(TryFindStringResource("reportLaneSummaryLOSDegSat"), rowGroup);
                    break;
            }
        }


        /// <summary>
        /// Adds a table row containing LOS values for minor road intersections(TWSC and AWSC) for each input lane.
        /// </summary>
        /// <param name="site">A Site object.</param>
        /// <param name="rowGroup">The row group the row is added to.</param>
        public static void AddRowLaneSummaryMinorRoadIntersectionLOS(Site site, TableRowGroup rowGroup) {
            // The site type is passed along with the LOS method, so the minor-road note can vary
            // by intersection type.
            AddRowLaneSummaryMinorRoadIntersectionLOS(site.ModelSetting.Los_method, site.Sitetype, rowGroup);
        }

    }

}
