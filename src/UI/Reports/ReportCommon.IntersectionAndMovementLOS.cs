using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using Colour = System.Drawing.Color;
using Point = System.Windows.Point;

using Site = AlroVex.SI.Data.Site;

namespace AlroVex.SI.UI.Reports
{
    internal static partial class ReportCommon
    {
        #region Public methods
        /// <summary>
        /// Adds a row in the table for the summary of LOS for the intersection of a TWSC intersection
        /// </summary>
        public static void AddRowLaneSummaryMinorRoadIntersectionLOS (NetworkSite nwSite, TableRowGroup rowGroup)
        {
            // The network-level method is used, not the method in the site's own model settings,
            // so every site in a network reports under one basis.
            AddRowLaneSummaryMinorRoadIntersectionLOS(nwSite.Network.Site_los_method, nwSite.Site.Sitetype, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the summary of LOS for the intersection of a TWSC intersection
        /// </summary>
        public static void AddRowLaneSummaryMinorRoadIntersectionLOS(NetworkCCG ccg, TableRowGroup rowGroup)
        {
            // A CCG has no single intersection type, so Unknown is passed and the row always takes
            // the approach wording rather than the minor-road one.
            AddRowLaneSummaryMinorRoadIntersectionLOS(ccg.Network.Site_los_method, enumSIIntersectionTypes.Unknown, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the summary of LOS for the intersection of a TWSC intersection
        /// </summary>
        public static void AddRowLaneSummaryMinorRoadIntersectionLOS(int losMethod, enumSIIntersectionTypes siteType, TableRowGroup rowGroup)
        {
            string descrip;
            // The cast never fails: an int that names no enum member passes through unchanged and
            // is caught by the default branch of the method switch below.
            enumSILOSMethods LOSMethod = (enumSILOSMethods)losMethod;

            // The site-type clause always comes first and the method clause is appended after one
            // space, e.g. the minor-road text followed by the HCM 6 delay text.
            switch (siteType)
            {
                case enumSIIntersectionTypes.TwoWaySTOP:
                case enumSIIntersectionTypes.AllWaySTOP:
                    descrip = TryFindStringResource("reportSummaryMinorRoad");
                    break;

                default:
                    descrip = TryFindStringResource("reportSummaryApproachLOS");
                    break;
            }

            // Webster shares no resource with MIMEVIA here; it gets its own text that names both
            // average delay and degree of saturation.
            switch (LOSMethod)
            {
                case enumSILOSMethods.US_HCM_2010:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportLaneSummaryAvgDelayHCM2010"));
                    break;

                case enumSILOSMethods.MIMEVIA:
                case enumSILOSMethods.US_HCM_2000:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportLaneSummaryAvgDelay"));
                    break;

                case enumSILOSMethods.Webster:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportLaneSummaryAvgDelayDegSatnMIMEVIA"));
                    break;

                case enumSILOSMethods.US_HCM_6:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportLaneSummaryAvgDelayHCM6"));
                    break;

                case enumSILOSMethods.UK_TRL:
                case enumSILOSMethods.NZ_Austroads:
                default:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportLaneSummaryWorstDeg"));
                    break;
            }

            addRow(descrip, rowGroup);
        }


        /// <summary>
        /// Adds a row in the table for the summary of LOS for the intersection of a TWSC intersection
        /// </summary>
        public static void AddRowMovementMinorRoadIntersectionLOS (Site site, TableRowGroup rowGroup)
        {
            AddRowMovementMinorRoadIntersectionLOS(site.ModelSetting.Los_method, site.Sitetype, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the summary of LOS for the intersection of a TWSC intersection
        /// </summary>
        public static void AddRowMovementMinorRoadIntersectionLOS(NetworkSite nwSite, TableRowGroup rowGroup)
        {
            AddRowMovementMinorRoadIntersectionLOS(nwSite.Network.Site_los_method, nwSite.Site.Sitetype, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the summary of LOS for the intersection of a TWSC intersection
        /// </summary>
        public static void AddRowMovementMinorRoadIntersectionLOS(int losMethod, enumSIIntersectionTypes siteType, TableRowGroup rowGroup)
        {
            string descrip;
            enumSILOSMethods LOSMethod = (enumSILOSMethods)losMethod;

            // Both two-way and all-way STOP sites are described by their minor-road figures; every
            // other type, Unknown included, uses approach figures.
            switch (siteType)
            {
                case enumSIIntersectionTypes.TwoWaySTOP:
                case enumSIIntersectionTypes.AllWaySTOP:
                    descrip = TryFindStringResource("reportSummaryMinorRoad");
                    break;

                default:
                    descrip = TryFindStringResource("reportSummaryApproachLOS");
                    break;
            }

            switch (LOSMethod)
            {
                case enumSILOSMethods.US_HCM_2010:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportMovementSummaryAvgDelayHCM2010"));
                    break;
                
                case enumSILOSMethods.MIMEVIA:
                case enumSILOSMethods.US_HCM_2000:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportMovementSummaryAvgDelay"));
                    break;

                case enumSILOSMethods.Webster:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportMovementSummaryAvgDelayDegSatnMIMEVIA"));
                    break;

                case enumSILOSMethods.US_HCM_6:
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportMovementSummaryAvgDelayHCM6"));
                    break;

                case enumSILOSMethods.UK_TRL:
                case enumSILOSMethods.NZ_Austroads:
                default:
                    // Keep these cases in step with the lane version above; the two methods differ
                    // only in the lane or movement resource keys they pick.
                    descrip = string.Format("{0} {1}", descrip, TryFindStringResource("reportMovementSummaryWorstDeg"));
                    break;
            }

            addRow(descrip, rowGroup);
        }

        
        /// <summary>
        /// Adds a row in the table for the LOS.
        /// </summary>
        /// <param name="site">Site whose LOS settings are described</param>
        /// <param name="rowGroup">Row group that receives the row</param>
        public static void AddRowIntersectionSummaryLOS (Site site, TableRowGroup rowGroup)
        {
            // Only the delay-based flag is needed here, so the method switch used by the summary
            // rows does not apply to this row.
            AddRowIntersectionSummaryLOS(site.ModelSetting.isLOSMethodDelayBased, site.Sitetype, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the LOS.
        /// </summary>
        /// <param name="nwSite">Network site whose LOS settings are described</param>
        /// <param name="rowGroup">Row group that receives the row</param>
        public static void AddRowIntersectionSummaryLOS(NetworkSite nwSite, TableRowGroup rowGroup)
        {
            AddRowIntersectionSummaryLOS(nwSite.Network.isLOSMethodDelayBased, nwSite.Site.Sitetype, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the LOS.
        /// </summary>
        /// <param name="isLOSMethodDelayBased">Whether the LOS method is based on delay</param>
        /// <param name="siteType">Type of the intersection</param>
        /// <param name="rowGroup">Row group that receives the row</param>
        public static void AddRowIntersectionSummaryLOS(bool isLOSMethodDelayBased, enumSIIntersectionTypes siteType, TableRowGroup rowGroup)
        {
            // STOP-controlled sites get a not-applicable text whatever the method, so the
            // delay-based flag is read only for other control types.
            switch (siteType)
            {
                case enumSIIntersectionTypes.TwoWaySTOP:
                case enumSIIntersectionTypes.AllWaySTOP:
                    addRow(TryFindStringResource("reportTWSCLOSNA"), rowGroup);
                    break;

                default:
                    // A method that is not delay based is described as a worst-case figure, not an
                    // average.
                    if (isLOSMethodDelayBased)
                    {
                        addRow(TryFindStringResource("reportLOSMethodDescrip_Avg"), rowGroup);
                    }
                    else
                    {
                        addRow(TryFindStringResource("reportLOSMethodDescrip_Worst"), rowGroup);
                    }
                    break;
            }

        }



        /// <summary>
        /// Adds a row in the table for the LOS.
        /// </summary>
        /// <param name="site">Site whose LOS method is described</param>
        /// <param name="rowGroup">Row group that receives the row</param>
        public static void AddRowMovementLOS(Site site, TableRowGroup rowGroup)
        {
            AddRowMovementLOS(site.ModelSetting.Los_method, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the LOS.
        /// </summary>
        /// <param name="nwSite">Network site whose LOS method is described</param>
        /// <param name="rowGroup">Row group that receives the row</param>
        public static void AddRowMovementLOS(NetworkSite nwSite, TableRowGroup rowGroup)
        {
            // As with the other network overloads, the network's method overrides the site's own
            // setting.
            AddRowMovementLOS(nwSite.Network.Site_los_method, rowGroup);
        }

        /// <summary>
        /// Adds a row in the table for the LOS.
        /// </summary>
        /// <param name="losMethod">LOS method</param>
        /// <param name="rowGroup">Row group that receives the row</param>
        public static void AddRowMovementLOS(int losMethod, TableRowGroup rowGroup)
        {
            enumSILOSMethods LOSMethod = (enumSILOSMethods)losMethod;

            // This switch groups methods differently from the summary rows: HCM 2010, HCM 6 and
            // Webster all land in the default, which names both delay and degree of saturation.
            switch (LOSMethod)
            {
                case enumSILOSMethods.MIMEVIA:
                case enumSILOSMethods.US_HCM_2000:
                    addRow(TryFindStringResource("reportMovementSummaryVehicleMovementLOSAvgDelay"), rowGroup);
                    break;

                case enumSILOSMethods.UK_TRL:
                case enumSILOSMethods.NZ_Austroads:
                    // These two methods describe movement LOS by degree of saturation alone,
                    // matching the worst degree wording they get in the summary rows.
                    addRow(TryFindStringResource("reportMovementSummaryVehicleMovementLOSDegSat"), rowGroup);
                    break;

                default:
                    addRow(TryFindStringResource("reportMovementSummaryVehicleMovementLOSAvgDelayDegSatn"), rowGroup);
                    break;
            }
        }
        #endregion

    }
}
