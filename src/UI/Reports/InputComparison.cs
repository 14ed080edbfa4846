/*
 * Builds a report that compares the inputs of two sites side by side. It fills header runs first:
 * the second site's name, ID and folder, a creation timestamp, and the project file paths. Next it
 * caches localized value strings and the comparison mode, then stops if either site is missing or
 * the two sites have different drive rules. After that it calls a long series of table-filling
 * methods, each guarded by the site types or model settings of either or both sites, and collapses
 * the RichTextBox containers of sections that don't apply. Every element is located by name with
 * FindName, so the strings here must match the names in the document's name scope.
 */
using AlroVex.SI.Resources;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Documents;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : Controls.BaseSite2FlowDocument
    {
        /// <summary>
        /// Order matters here. The header runs and cached strings are set first, then _site1 and
        /// _site2 are assigned, and every populate method after that runs only when both sites
        /// exist and share a drive rule. Within each section, the branch that fills one variant
        /// also collapses its sibling containers, so the filled one is left as the visible choice.
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // Runs before any of the early returns below, so this title is updated even when the
            // comparison itself is abandoned.
            updateLicenceCategoryTitle();

            // FindName searches the document's name scope, and the as cast yields null when
            // nothing of that name or type is found.
            Run runSiteName2 = FindName("runSiteName2") as Run;
            // A folder position of -1 takes the short path: only the name is written, and the ID
            // and folder runs keep whatever the template holds.
            if (Site2.SiteFolderPosition == -1)
            {
                runSiteName2.Text = Site2.Name;
            }
            else
            {
                Run runSiteID2 = FindName("runSiteID2") as Run;
                // The ID is wrapped in square brackets, for example an Intersectionid of 12 shows
                // as "[12]".
                runSiteID2.Text = "[" + Site2.Intersectionid + "]";

                // An empty name is shown as the literal "NA" so the run is never blank; a null
                // name is not equal to "" and passes through unchanged.
                runSiteName2.Text = Site2.Name == "" ? "NA" : Site2.Name;

                Run run = FindName("runSiteFolder2") as Run;
                // The folder name gets the same empty-to-"NA" rule and is wrapped in parentheses,
                // so an empty folder name shows as "(NA)".
                run.Text = "(" + (Site2.SiteFolder.Name == "" ? "NA" : Site2.SiteFolder.Name) + ")";
            }

            // Captured once so the date and time parts come from the same instant.
            DateTime now = DateTime.Now;
            Run runTimestamp = FindName("runTimestamp") as Run;
            // The resource string is used as a composite format whose {0} placeholder receives the
            // long date, a space and the long time, both in the current culture.
            runTimestamp.Text = String.Format(TryFindResource("reportFooterCreated") as String, now.ToLongDateString() + " " + now.ToLongTimeString());

            Run runProjectFileName = FindName("runProjectFileName") as Run;
            // The null check skips the project file line when no element of that name is found.
            if (runProjectFileName != null)
            {
                string projectFileNames = Site.Project.OriginalProjectFileFullPath;
                // ReferenceEquals stops the same path from being listed twice when both sites
                // belong to one project object. With two different projects the text reads "pathA;
                // pathB".
                if (Site2.Project != null && !ReferenceEquals(Site2.Project, Site.Project))
                    projectFileNames = projectFileNames + "; " + Site2.Project.OriginalProjectFileFullPath;
                runProjectFileName.Text = projectFileNames;
            }

            // These are read once here, ahead of every table-filling call below. TryFindResource
            // returns null for a missing key, and the as cast gives null for a non-string resource
            // as well.
            _valueNAStr = TryFindResource("reportValueNA") as String;
            _valueNone = TryFindResource("reportValueNone") as String;
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as String;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as String;
            // True for any compare option other than DirectComparePerSite. When it is true, the
            // short and two-segment lane table is not filled further down.
            _compareUnderlyingModel = _compareOption != (int)enumSIUIDataComparisonSiteCompareOptions.DirectComparePerSite;

            // These guards come after the header work above, so a missing site still leaves the
            // title and the timestamp in place, but no tables are filled.
            if (Site == null) return;
            if (Site2 == null) return;

            // Every populate call below reads the pair through these fields rather than through
            // Site and Site2.
            _site1 = Site;
            _site2 = Site2;

            // Differing drive rules end the build. Show blocks until the user closes the box, and
            // returning here leaves every table below unfilled and every container at its template
            // visibility.
            if (_site1.Driveonleft != _site2.Driveonleft)
            {
                System.Windows.MessageBox.Show(@"Site A and Site B do not have the same Drive Rule.");

                return;
            }

            RichTextBox unitRTB;
            // The units container is only made visible here when the two sites use different
            // units; otherwise its visibility is left as the template sets it.
            if (_site1.Units != _site2.Units)
            {
                unitRTB = FindName("UnitContainer") as RichTextBox;
                unitRTB.Visibility = System.Windows.Visibility.Visible;
            }

            // These five tables are filled for every comparison, whatever the site types.
            populateIntersectionSiteDataTable();
            populateSitePropertiesTable();
            populateApproachTable();
            populateMCTable();
            populateODMovsTable();

            // The main lane configuration table is always filled; only the short and two-segment
            // table depends on a condition.
            populateLaneConfigurationTable();
            // This only populates the table if we have a short/2-segment lane (eg a short right-turn pocket or a second segment of the approach with 3 or more lanes)
            if (HasShortOr2SegLanes() && !_compareUnderlyingModel)
            {
                // Both conditions must hold: at least one short or two-segment lane, and a direct
                // per-site comparison. If _compareUnderlyingModel is true, the table stays hidden
                // even when such lanes exist.
                populateLaneConfigurationShort2SegTable();
            }
            else
            {
                // nameof yields the variable's own name, so the local must keep the same name as
                // the element it looks up.
                RichTextBox LaneConfigShortContainer = FindName(nameof(LaneConfigShortContainer)) as RichTextBox;
                LaneConfigShortContainer.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Lane disciplines and lane change data are filled for every comparison.
            populateApproachLaneDisciplines();
            populateLaneChangeDataTable();

            // Only one lane data variant is filled, picked in this order: signals, then
            // roundabout, then all-way stop, then the general table. For example, if site A is
            // signalised and site B is a roundabout, only the signals table appears.
            if (_site1.IsSignals || _site2.IsSignals)
            {
                // Each branch collapses the other three lane data containers and leaves its own
                // container visible.
                populateApproachLaneDataTable_Signals();
                (FindName("ApproachLaneDataContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataRouContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataAWSCContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (_site1.IsRoundabout || _site2.IsRoundabout)
            {
                // Reached only when neither site is signalised.
                populateApproachLaneDataTable_Rou();
                (FindName("ApproachLaneDataContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataSignalsContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataAWSCContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (_site1.IsAWS || _site2.IsAWS)
            {
                // Reached only when neither site is signalised nor a roundabout.
                populateApproachLaneDataTable_AWSC();
                (FindName("ApproachLaneDataContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataSignalsContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataRouContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // Fallback used when neither site is signalised, a roundabout or an all-way stop.
                populateApproachLaneDataTable();
                (FindName("ApproachLaneDataRouContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataSignalsContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
                (FindName("ApproachLaneDataAWSCContainer") as RichTextBox).Visibility = System.Windows.Visibility.Collapsed;
            }

            // Lane movement and lane blockage data are filled for every comparison.
            populateLaneMovementDataTable();
            populateLaneBlockageDataTable();

            // Every roundabout section lives inside this branch. When neither site is a
            // roundabout, the else branch collapses all of these containers, including the FHWA
            // and metering ones.
            if (_site1.IsRoundabout || _site2.IsRoundabout)
            {
                // The options and data tables are filled whenever either site is a roundabout; the
                // calibration tables below depend on each site's capacity model.
                populateRoundaboutOptionsTable();
                populateRoundaboutDataTable();

                RichTextBox tableRoundaboutStandardCalibrationContainer = FindName("tableRoundaboutStandardCalibrationContainer") as RichTextBox;
                // Either site alone qualifies: one roundabout using capacity model 0 is enough to
                // show the standard calibration table.
                if ((_site1.IsRoundabout && _site1.ModelSetting.Rou_capacity_model == 0) || (_site2.IsRoundabout && _site2.ModelSetting.Rou_capacity_model == 0))
                {
                    tableRoundaboutStandardCalibrationContainer.Visibility = System.Windows.Visibility.Visible;
                    populateRoundaboutStandardCalibrationTable();
                }
                else
                {
                    tableRoundaboutStandardCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                }

                RichTextBox tableRoundaboutNCHRPDataContainer = FindName("tableRoundaboutNCHRPDataContainer") as RichTextBox;
                RichTextBox tableRoundaboutHCM2010CalibrationContainer = FindName("tableRoundaboutHCM2010CalibrationContainer") as RichTextBox;
                // Unlike the standard case, both sites must be roundabouts on capacity model 1. If
                // only one uses model 1, both the NCHRP data table and the HCM2010 calibration
                // table stay hidden.
                if (_site1.IsRoundabout && _site1.ModelSetting.Rou_capacity_model == 1 && _site2.IsRoundabout && _site2.ModelSetting.Rou_capacity_model == 1)
                {
                    tableRoundaboutNCHRPDataContainer.Visibility = System.Windows.Visibility.Visible;
                    tableRoundaboutHCM2010CalibrationContainer.Visibility = System.Windows.Visibility.Visible;
                    populateRoundaboutNCHRP572Table();
                    populateRoundaboutHCM2010CalibrationTable();
                }
                else
                {
                    tableRoundaboutNCHRPDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                    tableRoundaboutHCM2010CalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                }

                RichTextBox tableRoundaboutHCM2015DataContainer = FindName("tableRoundaboutHCM2015DataContainer") as RichTextBox;
                RichTextBox tableRoundaboutHCM2015CalibrationContainer = FindName("tableRoundaboutHCM2015CalibrationContainer") as RichTextBox;
                // Needs both sites on capacity model 2 with the extended flag off on each. This is
                // the exact opposite of the HCM6x condition below, so the two table pairs are
                // never shown together.
                if (_site1.IsRoundabout && _site2.IsRoundabout
                    && _site1.ModelSetting.Rou_capacity_model == 2 && !_site1.ModelSetting.Is_hcm6_extended_applied
                    && _site2.ModelSetting.Rou_capacity_model == 2 && !_site2.ModelSetting.Is_hcm6_extended_applied)
                {
                    tableRoundaboutHCM2015DataContainer.Visibility = System.Windows.Visibility.Visible;
                    tableRoundaboutHCM2015CalibrationContainer.Visibility = System.Windows.Visibility.Visible;
                    populateRoundaboutHCM2015Table();
                    populateRoundaboutHCM2015CalibrationTable();
                }
                else
                {
                    tableRoundaboutHCM2015DataContainer.Visibility = System.Windows.Visibility.Collapsed;
                    tableRoundaboutHCM2015CalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                }

                RichTextBox tableRoundaboutHCM6xDataContainer = FindName("tableRoundaboutHCM6xDataContainer") as RichTextBox;
                RichTextBox tableRoundaboutHCM6xCalibrationContainer = FindName("tableRoundaboutHCM6xCalibrationContainer") as RichTextBox;
                // Needs both sites to be roundabouts, with at least one of them on model 2 and the
                // extended flag on. For example, site A on model 2 extended and site B on model 2
                // plain shows the HCM6x tables and hides the HCM2015 ones.
                if (_site1.IsRoundabout && _site2.IsRoundabout
                    && ((_site1.ModelSetting.Rou_capacity_model == 2 && _site1.ModelSetting.Is_hcm6_extended_applied)
                        || (_site2.ModelSetting.Rou_capacity_model == 2 && _site2.ModelSetting.Is_hcm6_extended_applied)))
                {
                    tableRoundaboutHCM6xDataContainer.Visibility = System.Windows.Visibility.Visible;
                    tableRoundaboutHCM6xCalibrationContainer.Visibility = System.Windows.Visibility.Visible;
                    populateRoundaboutHCM6xTable();
                    populateRoundaboutHCM6xCalibrationTable();
                }
                else
                {
                    tableRoundaboutHCM6xDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                    tableRoundaboutHCM6xCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                }

                RichTextBox tableRoundaboutFHWA2000ModelDataContainer = FindName("tableRoundaboutFHWA2000ModelDataContainer") as RichTextBox;
                // This checks the site type and the FHWA flag of each site on its own, so a site
                // only needs to be a T_Intersection with the flag set; it doesn't have to be the
                // roundabout one.
                if ((_site1.Sitetype == enumSIIntersectionTypes.T_Intersection && _site1.ModelSetting.Rou_fhwa_2000_model_applied)
                    || (_site2.Sitetype == enumSIIntersectionTypes.T_Intersection && _site2.ModelSetting.Rou_fhwa_2000_model_applied))
                {
                    tableRoundaboutFHWA2000ModelDataContainer.Visibility = System.Windows.Visibility.Visible;
                    populateRoundaboutFHWA2000Table();
                }
                else
                {
                    tableRoundaboutFHWA2000ModelDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                }

                RichTextBox tableRoundaboutMeteringContainer = FindName("tableRoundaboutMeteringContainer") as RichTextBox;
                // Metering data is shown if either site is a metered roundabout.
                if (_site1.IsRoundaboutMetered || _site2.IsRoundaboutMetered)
                {
                    tableRoundaboutMeteringContainer.Visibility = System.Windows.Visibility.Visible;
                    populateRoundaboutMeteringTable();
                }
                else
                {
                    tableRoundaboutMeteringContainer.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // Neither site is a roundabout, so every roundabout container is collapsed, the
                // same set that the branch above shows or hides one by one.
                RichTextBox tableRoundaboutOptionsContainer = FindName("tableRoundaboutOptionsContainer") as RichTextBox;
                tableRoundaboutOptionsContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutDataContainer = FindName("tableRoundaboutDataContainer") as RichTextBox;
                tableRoundaboutDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutStandardCalibrationContainer = FindName("tableRoundaboutStandardCalibrationContainer") as RichTextBox;
                tableRoundaboutStandardCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutNCHRPDataContainer = FindName("tableRoundaboutNCHRPDataContainer") as RichTextBox;
                tableRoundaboutNCHRPDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutHCM2010CalibrationContainer = FindName("tableRoundaboutHCM2010CalibrationContainer") as RichTextBox;
                tableRoundaboutHCM2010CalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutHCM2015DataContainer = FindName("tableRoundaboutHCM2015DataContainer") as RichTextBox;
                tableRoundaboutHCM2015DataContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutHCM2015CalibrationContainer = FindName("tableRoundaboutHCM2015CalibrationContainer") as RichTextBox;
                tableRoundaboutHCM2015CalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutHCM6xDataContainer = FindName("tableRoundaboutHCM6xDataContainer") as RichTextBox;
                tableRoundaboutHCM6xDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutHCM6xCalibrationContainer = FindName("tableRoundaboutHCM6xCalibrationContainer") as RichTextBox;
                tableRoundaboutHCM6xCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutFHWA2000ModelDataContainer = FindName("tableRoundaboutFHWA2000ModelDataContainer") as RichTextBox;
                tableRoundaboutFHWA2000ModelDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableRoundaboutMeteringContainer = FindName("tableRoundaboutMeteringContainer") as RichTextBox;
                tableRoundaboutMeteringContainer.Visibility = System.Windows.Visibility.Collapsed;
            }

            // The pedestrian sections appear if either site has pedestrian data enabled.
            if (_site1.IsPedDataEnabled || _site2.IsPedDataEnabled)
            {
                // The movements table and the pedestrians table are filled in every case where
                // pedestrian data is enabled.
                populatePedestrianMovementsTable();
                populatePedestriansTable();

                // The order here differs from the lane data section, because roundabout is tested
                // before signals. For example, site A signalised with site B a roundabout gives
                // the signals lane data table but the roundabout pedestrian table.
                if (_site1.IsRoundabout || _site2.IsRoundabout)
                {
                    // Only the roundabout pedestrian container stays visible among the four
                    // variant containers.
                    populatePedestrianMovDataRouTable();

                    RichTextBox tablePedestriansSignalContainer = FindName("tablePedestriansSignalContainer") as RichTextBox;
                    tablePedestriansSignalContainer.Visibility = System.Windows.Visibility.Collapsed;
                    RichTextBox tablePedestriansGeneralContainer = FindName("tablePedestriansGeneralContainer") as RichTextBox;
                    tablePedestriansGeneralContainer.Visibility = System.Windows.Visibility.Collapsed;
                    RichTextBox tablePedestriansSignalTimingContainer = FindName("tablePedestriansSignalTimingContainer") as RichTextBox;
                    tablePedestriansSignalTimingContainer.Visibility = System.Windows.Visibility.Collapsed;
                }
                else if (_site1.IsSignals || _site2.IsSignals)
                {
                    // Both the signal and the signal timing containers stay visible; the
                    // roundabout and general ones are collapsed.
                    populatePedestrianMovDataSignalTable();
                    populatePedestrianMovDataSignalTimingTable();

                    RichTextBox tablePedestriansRouContainer = FindName("tablePedestriansRouContainer") as RichTextBox;
                    tablePedestriansRouContainer.Visibility = System.Windows.Visibility.Collapsed;
                    RichTextBox tablePedestriansGeneralContainer = FindName("tablePedestriansGeneralContainer") as RichTextBox;
                    tablePedestriansGeneralContainer.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    // Neither site is a roundabout or signalised, so only the general pedestrian
                    // table is kept.
                    populatePedestrianMovDataGeneralTable();

                    RichTextBox tablePedestriansRouContainer = FindName("tablePedestriansRouContainer") as RichTextBox;
                    tablePedestriansRouContainer.Visibility = System.Windows.Visibility.Collapsed;
                    RichTextBox tablePedestriansSignalContainer = FindName("tablePedestriansSignalContainer") as RichTextBox;
                    tablePedestriansSignalContainer.Visibility = System.Windows.Visibility.Collapsed;
                    RichTextBox tablePedestriansSignalTimingContainer = FindName("tablePedestriansSignalTimingContainer") as RichTextBox;
                    tablePedestriansSignalTimingContainer.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // With pedestrian data off for both sites, all six pedestrian containers are
                // collapsed, including the base and movements ones filled above.
                RichTextBox tablePedestriansContainer = FindName("tablePedestriansContainer") as RichTextBox;
                tablePedestriansContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePedestriansMovementsContainer = FindName("tablePedestriansMovementsContainer") as RichTextBox;
                tablePedestriansMovementsContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePedestriansRouContainer = FindName("tablePedestriansRouContainer") as RichTextBox;
                tablePedestriansRouContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePedestriansSignalContainer = FindName("tablePedestriansSignalContainer") as RichTextBox;
                tablePedestriansSignalContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePedestriansGeneralContainer = FindName("tablePedestriansGeneralContainer") as RichTextBox;
                tablePedestriansGeneralContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePedestriansSignalTimingContainer = FindName("tablePedestriansSignalTimingContainer") as RichTextBox;
                tablePedestriansSignalTimingContainer.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Volume scenarios, settings, volumes and factors are filled for every comparison.
            populateVolumeScenariosTable();
            populateVolumeDataSettingsTable();
            populateVolumesTable();
            populateVolumeFactorsTable();

            // Priorities are filled if either site has priority data enabled; otherwise the
            // container is collapsed.
            if (_site1.IsPriorityDataEnabled || _site2.IsPriorityDataEnabled) populatePrioritiesTable(); else
            {
                // nameof again ties the lookup string to this local's name.
                RichTextBox tablePrioritiesContainer = FindName(nameof(tablePrioritiesContainer)) as RichTextBox;
                tablePrioritiesContainer.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Gap acceptance variants are picked in this order: signals, then sign control, then
            // roundabout. A signalised site only counts when it isn't a pedestrian crossing, so
            // two signalised pedestrian crossings fall through to the later tests.
            if ((_site1.IsSignals && !_site1.IsPedCrossing) || (_site2.IsSignals && !_site2.IsPedCrossing))
            {
                populateGapAcceptanceTableSignals();
                // The settings table is filled in each of the three gap acceptance branches; only
                // the fallback branch collapses its container.
                populateGapAccpSettingsTable();

                RichTextBox tableGapAcceptanceSignControlContainer = FindName("tableGapAcceptanceSignControlContainer") as RichTextBox;
                tableGapAcceptanceSignControlContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceRouContainer = FindName("tableGapAcceptanceRouContainer") as RichTextBox;
                tableGapAcceptanceRouContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox table2WaySignControlCalibrationContainer = FindName("table2WaySignControlCalibrationContainer") as RichTextBox;
                table2WaySignControlCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceAdjsMajorRdNoOfLanesContainer = FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as RichTextBox;
                tableGapAcceptanceAdjsMajorRdNoOfLanesContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceAdjsGeometryContainer = FindName("tableGapAcceptanceAdjsGeometryContainer") as RichTextBox;
                tableGapAcceptanceAdjsGeometryContainer.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (_site1.IsSignControlled || _site2.IsSignControlled)
            {
                // The sign-control variant adds the calibration table and the two parameter
                // adjustment tables, so those containers stay visible only in this branch.
                populateGapAcceptanceTableSignControl();
                populate2WaySignControlCalibrationTable();
                populate2WaySignControlParaAdjsForMjorRdNumOfLanesTable();
                populate2WaySignControlParaAdjsForGeometryTable();
                populateGapAccpSettingsTable();

                RichTextBox tableGapAcceptanceSignalsContainer = FindName("tableGapAcceptanceSignalsContainer") as RichTextBox;
                tableGapAcceptanceSignalsContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceRouContainer = FindName("tableGapAcceptanceRouContainer") as RichTextBox;
                tableGapAcceptanceRouContainer.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (_site1.IsRoundabout || _site2.IsRoundabout)
            {
                // Roundabout gap acceptance collapses the sign-control calibration and adjustment
                // tables as well as the other two variants.
                populateGapAcceptanceTableRou();
                populateGapAccpSettingsTable();

                RichTextBox tableGapAcceptanceSignalsContainer = FindName("tableGapAcceptanceSignalsContainer") as RichTextBox;
                tableGapAcceptanceSignalsContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceSignControlContainer = FindName("tableGapAcceptanceSignControlContainer") as RichTextBox;
                tableGapAcceptanceSignControlContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox table2WaySignControlCalibrationContainer = FindName("table2WaySignControlCalibrationContainer") as RichTextBox;
                table2WaySignControlCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceAdjsMajorRdNoOfLanesContainer = FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as RichTextBox;
                tableGapAcceptanceAdjsMajorRdNoOfLanesContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceAdjsGeometryContainer = FindName("tableGapAcceptanceAdjsGeometryContainer") as RichTextBox;
                tableGapAcceptanceAdjsGeometryContainer.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // No gap acceptance variant applies, so all six containers are collapsed,
                // including the settings container.
                RichTextBox tableGapAcceptanceSignalsContainer = FindName("tableGapAcceptanceSignalsContainer") as RichTextBox;
                tableGapAcceptanceSignalsContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceSignControlContainer = FindName("tableGapAcceptanceSignControlContainer") as RichTextBox;
                tableGapAcceptanceSignControlContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceRouContainer = FindName("tableGapAcceptanceRouContainer") as RichTextBox;
                tableGapAcceptanceRouContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox table2WaySignControlCalibrationContainer = FindName("table2WaySignControlCalibrationContainer") as RichTextBox;
                table2WaySignControlCalibrationContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceAdjsMajorRdNoOfLanesContainer = FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as RichTextBox;
                tableGapAcceptanceAdjsMajorRdNoOfLanesContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceAdjsGeometryContainer = FindName("tableGapAcceptanceAdjsGeometryContainer") as RichTextBox;
                tableGapAcceptanceAdjsGeometryContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableGapAcceptanceSettingsContainer = FindName("tableGapAcceptanceSettingsContainer") as RichTextBox;
                tableGapAcceptanceSettingsContainer.Visibility = System.Windows.Visibility.Collapsed;
            }

            RichTextBox tableGapAcceptanceZebraCrossingContainer = FindName("tableGapAcceptanceZebraCrossingContainer") as RichTextBox;
            // The zebra crossing table is shown if any leg of either site has vehicle movements
            // for a pedestrian zebra crossing; a site with no legs adds nothing to the test.
            if (Enumerable.Any(_site1.Legs, l => l.HasExistingMovementVehODs_ForPedZebraCrossing)
                || Enumerable.Any(_site2.Legs, l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                tableGapAcceptanceZebraCrossingContainer.Visibility = System.Windows.Visibility.Visible;
                populateGapAcceptanceZebraCrossingTable();
            }
            else
            {
                tableGapAcceptanceZebraCrossingContainer.Visibility = System.Windows.Visibility.Collapsed;
            }

            // Path and calibration data for vehicle movements are filled for every comparison.
            populateVehMovPathDataTable();
            populateVehMovCalibrationDataTable();

            if (_site1.IsSignals || _site2.IsSignals)
            {
                // The variant without non-actuated data needs both sites signalised and both using
                // the cycle-stage method. For example, site A using cycle-stage and site B not
                // signalised still takes the with-non-actuated branch.
                if (_site1.IsSignals && _site1.Signal_analysis_method == enumSISignalAnalysisMethods.Cycle_Stage_Based_Analysis_Methodology
                    && _site2.IsSignals && _site2.Signal_analysis_method == enumSISignalAnalysisMethods.Cycle_Stage_Based_Analysis_Methodology)
                {
                    // Each variant collapses the other's container, so the first container stays
                    // hidden in this branch and the second one stays hidden in the next.
                    populateVehMovSignalDataTableWithoutNonActuated();
                    RichTextBox tableVehMovSignalDataContainer = FindName("tableVehMovSignalDataContainer") as RichTextBox;
                    tableVehMovSignalDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    populateVehMovSignalDataTableWithNonActuated();
                    RichTextBox tableVehMovSignalDataContainer2 = FindName("tableVehMovSignalDataContainer2") as RichTextBox;
                    tableVehMovSignalDataContainer2.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                // With neither site signalised, both movement signal data containers are
                // collapsed.
                RichTextBox tableVehMovSignalDataContainer = FindName("tableVehMovSignalDataContainer") as RichTextBox;
                tableVehMovSignalDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tableVehMovSignalDataContainer2 = FindName("tableVehMovSignalDataContainer2") as RichTextBox;
                tableVehMovSignalDataContainer2.Visibility = System.Windows.Visibility.Collapsed;
            }

            if (_site1.IsSignals || _site2.IsSignals)
            {
                // The sequence, phasing and phase movement tables are filled only when at least
                // one site is signalised.
                populateSequenceTable();
                populatePhasingTable();
                populatePhaseMovementTable();
                populatePhaseMovementTimingDataTable();
            }
            else
            {
                RichTextBox tableSequenceContainer = FindName("tableSequenceContainer") as RichTextBox;
                tableSequenceContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePhasingContainer = FindName("tablePhasingContainer") as RichTextBox;
                tablePhasingContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePhaseMovementContainer = FindName("tablePhaseMovementContainer") as RichTextBox;
                tablePhaseMovementContainer.Visibility = System.Windows.Visibility.Collapsed;
                RichTextBox tablePhaseMovementTimingDataContainer = FindName("tablePhaseMovementTimingDataContainer") as RichTextBox;
                tablePhaseMovementTimingDataContainer.Visibility = System.Windows.Visibility.Collapsed;
                // The footnotes block is removed from the document rather than collapsed, so it no
                // longer takes part in the flow at all.
                this.Blocks.Remove(FindName("tablePhasingFootNotes") as Block);
            }

            // The analysis, model, cost, fuel and emission parameter tables are filled last, for
            // every comparison that gets this far.
            populateAnalysisTable();
            populateAdvancedModelSettingsTable();
            populateAdvancedModelParametersTable();
            populateCostParametersTable();
            populateFuelAndEmissionsTable();
            populateFuelConsumptionTable();
            populateCOEmissionTable();
            populateHCEmissionTable();
            populateNOXEmissionTable();
            populateParameterSettingsAdvancedTable();
        }
    }
}
