/*
 * Converts the selected sites to a new intersection type from a ribbon command. The handler
 * unpacks the target type and an optional major road orientation from the command parameter. It
 * asks SitesToConvert to filter the selection down to sites that may take that type, and checks
 * the all-way-stop (AWSC) case. It then passes the list, the orientation and the user's naming,
 * placement and ID options to Project.ConvertSites. Any exception thrown inside the try, including
 * the validation ones, is shown as an error message in the main window.
 */
using Microsoft.Win32;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Ribbon
{
    /// <summary>
    /// Interaction logic for SiteSetupRibbonTab.xaml
    /// </summary>
    public partial class SiteSetupRibbonTab : BaseSIRibbonTab
    {
        private void commandSiteConvert_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            object[] parameters = e.Parameter as object[];
            // The parameter array holds the target type first and, optionally, the major road
            // orientation second; without the second element the orientation stays null.
            enumSIIntersectionTypes newIntType = (enumSIIntersectionTypes)parameters[0];
            enumSIRoadOrientation? majorOrientation = null;
            if (parameters.Length > 1)
                majorOrientation = (enumSIRoadOrientation)parameters[1];

            // Returns before validation when nothing qualifies, so ConvertSites is never called
            // with an empty list.
            List<Site> sites = SitesToConvert(newIntType, majorOrientation);
            if (sites.Any() == false)
                return;

            try
            {
                if (newIntType == enumSIIntersectionTypes.AWSC)
                {
                    // check the intersections
                    foreach (var site in sites)
                    {
                        var legs = site.SortedLegs.ToList();

                        // Every leg's orientation must differ from the first leg's by an even
                        // number: for example, legs 0 and 2 pass, while 0 and 3 throw. A negative
                        // difference such as -3 still gives a non-zero remainder in C#, so it is
                        // caught as well.
                        for (int i = 1; i < legs.Count; i++)
                            if ((legs[i].Orientation - legs[0].Orientation) % 2 != 0)
                                throw new Exception(Application.Current.TryFindResource("msgboxtextAWSCDiagonalLegNotAllowed") as string);

                        // AWSC sites must have three or four legs; checking either rule for any
                        // site throws, so no site in the batch is converted.
                        if (site.Legs.Count < 3 || site.Legs.Count > 4)
                            throw new Exception(Application.Current.TryFindResource("msgboxtextAWSCWrongLegsCount") as string);
                    }
                }

                Project.ConvertSites(sites, newIntType, majorOrientation, UserSettingsManager.UserOptions.Naming_suffix_option, UserSettingsManager.UserOptions.New_item_placement_option, UserSettingsManager.UserOptions.ID_suffix_option, UserSettingsManager.UserOptions.ID_separator_option);
            }
            catch (Exception ex) { ((MainWindow)Application.Current.MainWindow).showErrorMessage(ex.Message); }
        }

        /// <summary>
        /// The selected sites the Convert command converts to the given type (its CanExecute
        /// enables the type when there is one).
        /// </summary>
        private List<Site> SitesToConvert(enumSIIntersectionTypes newIntType, enumSIRoadOrientation? majorOrientation)
        {
            List<Site> sites = new List<Site>();
            // SPUI, segment and freeway sites are never offered for conversion.
            foreach (var site in GetSelectedSitesForInput(s => !(s.IsSPUI || s.IsSegment) && !s.IsFreeway).ToList())
            {
                // Sites already of the target type are skipped.
                if (site.Sitetype == newIntType)
                    continue;

                switch (newIntType)
                {
                    case enumSIIntersectionTypes.Unsignalised:
                    case enumSIIntersectionTypes.Uncontrolled:
                    {
                        if (site.Sitetype == enumSIIntersectionTypes.DoubleRoundabout || site.Sitetype == enumSIIntersectionTypes.TurboDoubleRoundabout)
                            continue;
                        // Switching between unsignalised and uncontrolled needs no orientation
                        // check.
                        if (site.Sitetype == enumSIIntersectionTypes.Unsignalised || site.Sitetype == enumSIIntersectionTypes.Uncontrolled)
                        {
                            sites.Add(site);
                            continue;
                        }

                        // A null orientation becomes the enum's zero value. The major axis is that
                        // orientation plus the one four steps on: for example, 2 gives legs 2 and
                        // 6, and the site qualifies if any leg lies on either.
                        int majorOri = (int)majorOrientation.GetValueOrDefault();
                        var majorLeg1Ori = (enumSILegOrientations)majorOri;
                        var majorLeg2Ori = (enumSILegOrientations)(majorOri + 4);
                        if (site.Legs.Any(leg => leg.Orientation == majorLeg1Ori || leg.Orientation == majorLeg2Ori))
                            sites.Add(site);
                        break;
                    }

                    // The two double roundabout types convert only into each other.
                    case enumSIIntersectionTypes.DoubleRoundabout:
                        if (site.Sitetype == enumSIIntersectionTypes.TurboDoubleRoundabout)
                            sites.Add(site);
                        break;

                    case enumSIIntersectionTypes.TurboDoubleRoundabout:
                        if (site.Sitetype == enumSIIntersectionTypes.DoubleRoundabout)
                            sites.Add(site);
                        break;

                    // These targets accept any remaining site except the two double roundabout
                    // types.
                    case enumSIIntersectionTypes.Traffic_signals:
                    case enumSIIntersectionTypes.Roundabout:
                    case enumSIIntersectionTypes.AWSC:
                    case enumSIIntersectionTypes.Giratory:
                        if (site.Sitetype == enumSIIntersectionTypes.DoubleRoundabout || site.Sitetype == enumSIIntersectionTypes.TurboDoubleRoundabout)
                            continue;
                        sites.Add(site);
                        break;

                    case enumSIIntersectionTypes.HamiltonInterchange:
                    {
                        if (site.Sitetype == enumSIIntersectionTypes.DoubleRoundabout || site.Sitetype == enumSIIntersectionTypes.TurboDoubleRoundabout)
                            continue;

                        // Uses the same major-axis leg test as the unsignalised case.
                        int majorOri = (int)majorOrientation.GetValueOrDefault();
                        var majorLeg1Ori = (enumSILegOrientations)majorOri;
                        var majorLeg2Ori = (enumSILegOrientations)(majorOri + 4);
                        if (site.Legs.Any(leg => leg.Orientation == majorLeg1Ori || leg.Orientation == majorLeg2Ori))
                            sites.Add(site);
                        break;
                    }
                }
            }
            // Sites keep the order of the selection.
            return sites;
        }
    }
}
