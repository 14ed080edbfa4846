/*
 * Fills in the variable parts of an input-data report whose layout comes from XAML, for the
 * current Site. Named elements are looked up with FindName and passed to populate methods. Each
 * optional container block is either kept or removed from the document's Blocks collection,
 * depending on the site type, whether pedestrian or priority data is enabled, and the roundabout
 * and signal model settings. Where several variants of a table exist, usually one is populated and
 * the others are removed. Several blocks are put back with InsertAfter only when Blocks does not
 * already contain them, so the method also handles a document from which those blocks were removed
 * earlier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.ExceptionServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using AlroVex.SI.UI.Controls;
using Serilog;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputReport.xaml
    /// </summary>
    /// <summary>
    /// A FlowDocument control to display a summary of input data for a Site.
    /// 
    /// The document structure is defined in InputReport.xaml as a collection of Sections, Paragraphs, Tables and Images.
    /// 
    /// This class initializes the document by loading the XAML into a FlowDocument object.  It then dynamically populates
    /// specific areas and individual document elements within the document.  
    /// </summary>
    /// <remarks>
    /// Element data binding procedures and converter classes are used wherever possible for simple elements.  
    /// InknetFlowDocument event handlers (on pagination, page view, etc.) are defined to cover the remaining code and 
    /// .to conditionally update elements such as headers and footers.
    /// 
    /// All the other examples of complex table population code follow the same pattern: create a new TableRow, then create 
    /// TableCell, and, finally, set the property for each cell.  This code could probably be improved using a different approach, 
    /// but for now, given the complexity of the intended documents and associated layout code, it is understandable and 
    /// maintainable.  Using Microsoft Word to experiment is recommended before attempting any XAML restructuring.
    /// </remarks>
    public partial class InputReport : BaseSiteFlowDocument
    {
        /// <summary>
        /// Populates the variable elements of the Input Data Report
        /// </summary>
        protected override void CreateDocumentContent()
        {
            // The title and site subtitle are written before any table is populated; the subtitle
            // goes into the paragraph named paragSiteTitleType.
            updateLicenceCategoryTitle();
            ReportCommon.AddSiteSubtitleInfo(Site, FindName("paragSiteTitleType") as Paragraph, true);

            // The creation stamp uses local time, formatted as the long date followed by the long
            // time, for example "Monday, 3 June 2024 14:05:09", inserted into the
            // reportFooterCreated resource format string.
            DateTime now = DateTime.Now;
            (FindName("runTimestamp") as Run).Text = string.Format(TryFindResource("reportFooterCreated") as string, now.ToLongDateString() + " " + now.ToLongTimeString());

            // These four display strings come from resources and are assigned before any populate
            // call below, so those calls can read them. TryFindResource returns null for a missing
            // key, and the as-cast gives null for a non-string value.
            _valueNAStr = TryFindResource("reportValueNA") as string;
            _valueNone = TryFindResource("reportValueNone") as string;
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;

            // Main static table containing definitions of all approaches 
            populateIntersectionAndModelParaTable();
            // The site properties, approach, MC and OD movement tables are populated for every
            // site type, with no block removed.
            populateSitePropertiesTable();
            populateApproachTable();
            popularMCTable();
            populateODMovsTable();

            // Allocation of Lanes
            populateLaneConfigurationTable();
            //Lane Diagram
            Block blkLaneConfigShort2SegContainer = FindName("tableLaneConfigShort2SegContainer") as Block;

            // The short or two-segment lane table is shown only when the site has such lanes. If
            // it was removed by an earlier run, it is put back directly after the main lane
            // configuration container. This relies on FindName still returning the block after it
            // has left Blocks. It is populated only when kept.
            if (HasShortOr2SegLanes())
            {
                // The Contains check stops the same block from being inserted into the collection
                // a second time.
                if (!Blocks.Contains(blkLaneConfigShort2SegContainer))
                {
                    Blocks.InsertAfter(FindName("tableLaneConfigContainer") as Block, blkLaneConfigShort2SegContainer);
                }
                populateLaneConfigurationShort2SegTable();
            }
            else
            {
                // Calling Remove on a block that is not in Blocks just returns false, so repeating
                // the removal does no harm.
                Blocks.Remove(blkLaneConfigShort2SegContainer);
            }

            populateApproachLaneDisciplines();
            populateLaneChangeDataTable();

            // Approach and lane configuration and ratios
            if (Site.IsSignals)
            {
                // Exactly one of the four approach lane data variants is kept. The checks run in
                // the order signals, roundabout, all-way stop, then the general table. A site that
                // matches more than one flag gets the first matching variant.
                populateApproachLaneDataTable_Signals();
                Blocks.Remove(FindName("tableApproachLaneDataContainer") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerRou") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerAWSC") as Block);
            }
            else
            if (Site.IsRoundabout)
            {
                populateApproachLaneDataTable_Rou();
                Blocks.Remove(FindName("tableApproachLaneDataContainer") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerSignals") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerAWSC") as Block);
            }
            else
            if (Site.IsAWS)
            {
                populateApproachLaneDataTable_AWSC();
                Blocks.Remove(FindName("tableApproachLaneDataContainer") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerSignals") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerRou") as Block);
            }
            else
            {
                populateApproachLaneDataTable();
                Blocks.Remove(FindName("tableApproachLaneDataContainerSignals") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerRou") as Block);
                Blocks.Remove(FindName("tableApproachLaneDataContainerAWSC") as Block);
            }

            // Lane movement and lane blockage data are populated for every site type.
            populateLaneMovementDataTable();
            populateLaneBlockageDataTable();

            // The freeway lane data container is removed on every run, whatever the site type.
            Blocks.Remove(FindName("tableFreewayLaneDataContainer") as Block);

            // The roundabout section keeps the options and data tables and then decides each model
            // group on its own. With Rou_capacity_model 1 the NCHRP group is kept. With 2 and the
            // extended flag off, the HCM2015 group is kept. With 2 and the flag on, the HCM6x
            // group is kept. Any other value keeps none of these three groups.
            if (Site.IsRoundabout)
            {
                populateRoundaboutOptionsTable(); //Options tables

                // All eight blocks are looked up before any removal below, so each variable holds
                // its block whether or not the block is currently in Blocks.
                Block blkRoundaboutDataNCHRPContainer = FindName("tableRoundaboutDataNCHRPContainer") as Block;
                Block blkHCM2010CalibrationContainer = FindName("tableHCM2010RoundaboutModelCalibrationContainer") as Block;
                Block blkRoundaboutHCM2015Container = FindName("tableRoundaboutHCM2015Container") as Block;
                Block blkHCM2015CalibrationContainer = FindName("tableHCM2015RoundaboutModelCalibrationContainer") as Block;
                Block blkRoundaboutHCM6xContainer1 = FindName("tableRoundaboutHCM6xContainer1") as Block;
                Block blkRoundaboutHCM6xContainer2 = FindName("tableRoundaboutHCM6xContainer2") as Block;
                Block blkHCM6xCalibrationContainer = FindName("tableHCM6xRoundaboutModelCalibrationContainer") as Block;
                Block blkRoundaboutFHWA2000ModelData = FindName("tableRoundaboutFHWA2000ModelData") as Block;

                // The general roundabout data table is populated before the model-specific groups
                // are placed relative to its container.
                populateRoundaboutDataTable();

                if (Site.ModelSetting.Rou_capacity_model == 1)
                {
                    if (!Blocks.Contains(blkRoundaboutDataNCHRPContainer))
                    {
                        // The anchor for insertion is the roundabout data container if it is
                        // present, otherwise the basic NCHRP data container. If neither is
                        // present, the NCHRP block is not inserted, although
                        // populateRoundaboutNCHRP572Table still runs.
                        if (Blocks.Contains(FindName("tableRoundaboutDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutDataContainer") as Block, blkRoundaboutDataNCHRPContainer);
                        }
                        else if (Blocks.Contains(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block, blkRoundaboutDataNCHRPContainer);
                        }

                        // The calibration block goes after the NCHRP block only if that block
                        // actually made it into Blocks; otherwise InsertAfter would have no valid
                        // anchor.
                        if (!Blocks.Contains(blkHCM2010CalibrationContainer) && Blocks.Contains(blkRoundaboutDataNCHRPContainer))
                        {
                            Blocks.InsertAfter(blkRoundaboutDataNCHRPContainer, blkHCM2010CalibrationContainer);
                        }
                    }
                    populateRoundaboutNCHRP572Table();
                }
                else
                {
                    Blocks.Remove(blkRoundaboutDataNCHRPContainer);
                    Blocks.Remove(blkHCM2010CalibrationContainer);
                }

                // Both this group and the HCM6x group need model value 2; the extended flag then
                // decides between them. For example, model 2 with the flag off keeps HCM2015 and
                // removes all three HCM6x blocks.
                if (Site.ModelSetting.Rou_capacity_model == 2 && !Site.ModelSetting.Is_hcm6_extended_applied)
                {
                    if (!Blocks.Contains(blkRoundaboutHCM2015Container))
                    {
                        if (Blocks.Contains(FindName("tableRoundaboutDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutDataContainer") as Block, blkRoundaboutHCM2015Container);
                        }
                        else if (Blocks.Contains(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block, blkRoundaboutHCM2015Container);
                        }

                        if (!Blocks.Contains(blkHCM2015CalibrationContainer) && Blocks.Contains(blkRoundaboutHCM2015Container))
                        {
                            Blocks.InsertAfter(blkRoundaboutHCM2015Container, blkHCM2015CalibrationContainer);
                        }
                    }
                    populateRoundaboutHCM2015Table();
                }
                else
                {
                    Blocks.Remove(blkRoundaboutHCM2015Container);
                    Blocks.Remove(blkHCM2015CalibrationContainer);
                }

                // Same anchor rules as the other groups. The HCM6x group has two data containers
                // followed by its calibration block.
                if (Site.ModelSetting.Rou_capacity_model == 2 && Site.ModelSetting.Is_hcm6_extended_applied)
                {
                    if (!Blocks.Contains(blkRoundaboutHCM6xContainer1))
                    {
                        if (Blocks.Contains(FindName("tableRoundaboutDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutDataContainer") as Block, blkRoundaboutHCM6xContainer1);
                            // The second container is anchored on the first one, found again by
                            // name. This keeps the two in order: data container, then container 1,
                            // then container 2.
                            Blocks.InsertAfter(FindName("tableRoundaboutHCM6xContainer1") as Block, blkRoundaboutHCM6xContainer2);
                        }
                        else if (Blocks.Contains(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block, blkRoundaboutHCM6xContainer1);
                            Blocks.InsertAfter(FindName("tableRoundaboutHCM6xContainer1") as Block, blkRoundaboutHCM6xContainer2);
                        }

                        // The check is on container 2 because the calibration block is placed
                        // directly after it.
                        if (!Blocks.Contains(blkHCM6xCalibrationContainer) && Blocks.Contains(blkRoundaboutHCM6xContainer2))
                        {
                            Blocks.InsertAfter(blkRoundaboutHCM6xContainer2, blkHCM6xCalibrationContainer);
                        }
                    }
                    populateRoundaboutHCM6xTable();
                }
                else
                {
                    Blocks.Remove(blkRoundaboutHCM6xContainer1);
                    Blocks.Remove(blkRoundaboutHCM6xContainer2);
                    Blocks.Remove(blkHCM6xCalibrationContainer);
                }

                // FHWA2000 data is shown only for roundabouts that are not metered and have the
                // FHWA2000 flag set, whatever the capacity model value.
                if (Site.Sitetype != enumSIIntersectionTypes.RoundaboutMetered && Site.ModelSetting.Rou_fhwa_2000_model_applied)
                {
                    if (!Blocks.Contains(blkRoundaboutFHWA2000ModelData))
                    {
                        // Anchors are tried in this order: HCM2010 calibration, HCM2015
                        // calibration, standard calibration, basic NCHRP data. The HCM6x
                        // calibration block is not in this list, so with the HCM6x group kept, the
                        // FHWA block follows the standard calibration container if that container
                        // is present.
                        if (Blocks.Contains(blkHCM2010CalibrationContainer))
                        {
                            Blocks.InsertAfter(blkHCM2010CalibrationContainer, blkRoundaboutFHWA2000ModelData);
                        }
                        else if (Blocks.Contains(blkHCM2015CalibrationContainer))
                        {
                            Blocks.InsertAfter(blkHCM2015CalibrationContainer, blkRoundaboutFHWA2000ModelData);
                        }
                        else if (Blocks.Contains(FindName("tableRoundaboutStandardCalibrationContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutStandardCalibrationContainer") as Block, blkRoundaboutFHWA2000ModelData);
                        }
                        else if (Blocks.Contains(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block))
                        {
                            Blocks.InsertAfter(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block, blkRoundaboutFHWA2000ModelData);
                        }
                    }
                    populateRoundaboutFHWA2000Table();
                }
                else
                {
                    Blocks.Remove(blkRoundaboutFHWA2000ModelData);
                }

                // The metering table is kept only for metered roundabouts; for other roundabouts
                // it is removed.
                if (Site.IsRoundaboutMetered)
                {
                    populateRoundaboutMeteringTable();
                }
                else
                {
                    Blocks.Remove(FindName("tableRoundaboutMeteringContainer") as Block); //1.25
                }
            }
            else //Not Roundabout, then
            {
                // For a site that is not a roundabout, every roundabout-related container is
                // removed, including those that the roundabout branch would put back.
                Blocks.Remove(FindName("tableRoundaboutOptionsContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutDataContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutStandardCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutBasic_NCHRPDataContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutDataNCHRPContainer") as Block);
                Blocks.Remove(FindName("tableHCM2010RoundaboutModelCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutHCM2015Container") as Block);
                Blocks.Remove(FindName("tableHCM2015RoundaboutModelCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutHCM6xContainer1") as Block);
                Blocks.Remove(FindName("tableRoundaboutHCM6xContainer2") as Block);
                Blocks.Remove(FindName("tableHCM6xRoundaboutModelCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableRoundaboutFHWA2000ModelData") as Block);
                Blocks.Remove(FindName("tableRoundaboutMeteringContainer") as Block); //1.25
            }

            #region data input movements and pedestrians 
            // When pedestrian data is disabled, all six pedestrian containers are removed.
            // Otherwise the general pedestrian and pedestrian movement tables are kept, along with
            // one site-specific variant.
            if (Site.IsPedDataEnabled)
            {
                populatePedestriansMovementTable();
                populatePedestriansTable();

                // The roundabout check comes before the signals check here, the reverse of the
                // approach lane data order above. Signals keep two tables, the crossing data and
                // the timing data.
                if (Site.IsRoundabout)
                {
                    populatePedestrianMovDataRouTable();
                    Blocks.Remove(FindName("tablePedestriansSignalContainer") as Block);
                    Blocks.Remove(FindName("tablePedestriansSignalTimingContainer") as Block);
                    Blocks.Remove(FindName("tablePedestriansGeneralContainer") as Block);
                }
                else
                if (Site.IsSignals)
                {
                    // Pedestrian Crossings
                    populatePedestrianMovDataSignalTable();
                    populatePedestrianMovDataSignalTimingTable();
                    Blocks.Remove(FindName("tablePedestriansRouContainer") as Block);
                    Blocks.Remove(FindName("tablePedestriansGeneralContainer") as Block);
                }
                else
                {
                    populatePedestrianMovDataGeneralTable();
                    Blocks.Remove(FindName("tablePedestriansRouContainer") as Block);
                    Blocks.Remove(FindName("tablePedestriansSignalContainer") as Block);
                    Blocks.Remove(FindName("tablePedestriansSignalTimingContainer") as Block);
                }
            }
            else
            {
                // This branch removes every container that the enabled branch could keep, so no
                // pedestrian table remains.
                Blocks.Remove(FindName("tablePedestriansContainer") as Block);
                Blocks.Remove(FindName("tablePedestriansMovementsContainer") as Block);
                Blocks.Remove(FindName("tablePedestriansRouContainer") as Block);
                Blocks.Remove(FindName("tablePedestriansSignalContainer") as Block);
                Blocks.Remove(FindName("tablePedestriansSignalTimingContainer") as Block);
                Blocks.Remove(FindName("tablePedestriansGeneralContainer") as Block);
            }
            #endregion data input movements and pedestrians 

            #region volumes
            // The volume scenario, volume and volume factor tables appear for every site type.
            populateVolumeScenariosTable();
            populateVolumesTable();
            populateVolumeFactorsTable();
            #endregion volumes

            #region Priorities
            // The priorities table is kept only when priority data is enabled for the site.
            if (Site.IsPriorityDataEnabled)
            {
                populatePrioritiesTable();
            }
            else
            {
                Blocks.Remove(FindName("tablePrioritiesContainer") as Block);
            }
            #endregion Priorities

            #region gap acceptance
            // A signals site that is also a pedestrian crossing skips this branch and goes on to
            // the zebra, sign-controlled and roundabout checks. The gap acceptance settings table
            // is kept in the first four branches and removed only in the final one.
            if (Site.IsSignals && !Site.IsPedCrossing)
            {
                populateGapAcceptanceTableSignals();
                populateGapAccpSettingsTable();

                Blocks.Remove(FindName("tableGapAcceptanceSignControlContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceRouContainer") as Block);
                Blocks.Remove(FindName("table2WaySignControlCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsGeometryContainer") as Block);
            }
            else if (Site.IsZebraCrossing)
            {
                // A zebra crossing keeps only the settings table among the gap acceptance
                // containers.
                Blocks.Remove(FindName("tableGapAcceptanceSignalsContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceSignControlContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceRouContainer") as Block);
                Blocks.Remove(FindName("table2WaySignControlCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsGeometryContainer") as Block);
                populateGapAccpSettingsTable();
            }
            else if (Site.IsSignControlled)
            {
                // A sign-controlled site keeps its own table, the two-way calibration table, both
                // parameter adjustment tables and the settings table. The signals and roundabout
                // variants are removed.
                populateGapAcceptanceTableSignControl();
                populate2WaySignControlCalibrationTable();
                populate2WaySignControlParaAdjsForMjorRdNumOfLanesTable();
                populate2WaySignControlParaAdjsForGeometryTable();
                populateGapAccpSettingsTable(); 

                Blocks.Remove(FindName("tableGapAcceptanceSignalsContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceRouContainer") as Block);
            }
            else if (Site.IsRoundabout)
            {
                populateGapAcceptanceTableRou();
                populateGapAccpSettingsTable();

                Blocks.Remove(FindName("tableGapAcceptanceSignalsContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceSignControlContainer") as Block);
                Blocks.Remove(FindName("table2WaySignControlCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsGeometryContainer") as Block);
            }
            else
            {
                // Any other site type has all gap acceptance containers removed, including the
                // settings table.
                Blocks.Remove(FindName("tableGapAcceptanceSignalsContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceSignControlContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceRouContainer") as Block);
                Blocks.Remove(FindName("table2WaySignControlCalibrationContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsMajorRdNoOfLanesContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceAdjsGeometryContainer") as Block);
                Blocks.Remove(FindName("tableGapAcceptanceSettingsContainer") as Block);
            }

            // Unlike the other containers, this element is a RichTextBox. It is hidden or shown
            // through Visibility instead of being removed from Blocks, and its cast does not use
            // Block.
            RichTextBox rtbCrCrossParamsZebraCrossing = FindName("tableGapAcceptanceZebraCrossingContainer") as RichTextBox;
            // This check is independent of the site-type branches above. Any leg with existing
            // vehicle OD movements for a pedestrian zebra crossing makes the table visible and
            // populated.
            if (Site.Legs.Any(l => l.HasExistingMovementVehODs_ForPedZebraCrossing))
            {
                rtbCrCrossParamsZebraCrossing.Visibility = Visibility.Visible;
                populateGapAcceptanceZebraCrossingTable();
            }
            else
            {
                // Collapsed hides the element without removing it from the document.
                rtbCrCrossParamsZebraCrossing.Visibility = Visibility.Collapsed;
            }
            #endregion gap acceptance

            #region vehicle movements, phasing  and lane-grouping
            // Vehicle movement path and calibration data are populated for every site. The
            // calibration container is the anchor for the signal data blocks below.
            populateVehMovPathDataTable();
            populateVehMovCalibrationDataTable();

            // There are two variants of the signal data block: container 2 is used for timed
            // analysis, and the first container for any other signal analysis method.
            Block tableVehMovSignalDataContainer = FindName("tableVehMovSignalDataContainer") as Block;
            Block tableVehMovSignalDataContainer2 = FindName("tableVehMovSignalDataContainer2") as Block;
            if (Site.IsSignals)
            {
                // With timed analysis, the table without non-actuated data is used and the other
                // variant is removed. Otherwise the reverse happens. The chosen block is
                // re-inserted after the calibration container only if it is missing and that
                // anchor is present.
                if (Site.Signal_analysis_method == enumSISignalAnalysisMethods.Timed)
                {
                    if (!Blocks.Contains(tableVehMovSignalDataContainer2) && Blocks.Contains(FindName("tableVehMovCalibrationDataContainer") as Block))
                    {
                        Blocks.InsertAfter(FindName("tableVehMovCalibrationDataContainer") as Block, tableVehMovSignalDataContainer2);
                    }
                    populateVehMovSignalDataTableWithoutNonActuated();
                    Blocks.Remove(tableVehMovSignalDataContainer);
                }
                else
                {
                    if (!Blocks.Contains(tableVehMovSignalDataContainer) && Blocks.Contains(FindName("tableVehMovCalibrationDataContainer") as Block))
                    {
                        Blocks.InsertAfter(FindName("tableVehMovCalibrationDataContainer") as Block, tableVehMovSignalDataContainer);
                    }
                    populateVehMovSignalDataTableWithNonActuated();
                    Blocks.Remove(tableVehMovSignalDataContainer2);
                }

                // The sequence, phasing, phase movement and phase timing tables are populated only
                // for signals. Sites without signals have their containers removed in the else
                // branch.
                populateSequenceTable();
                populatePhasingTable();
                populatePhaseMovementTable();
                populatePhaseMovementTimingDataTable();
            }
            else
            {
                // Both signal data variants and all four phasing-related containers are removed
                // for sites without signals.
                Blocks.Remove(tableVehMovSignalDataContainer);
                Blocks.Remove(tableVehMovSignalDataContainer2);

                Blocks.Remove(FindName("tableSequenceContainer") as Block);
                Blocks.Remove(FindName("tablePhasingContainer") as Block);
                Blocks.Remove(FindName("tablePhaseMovementContainer") as Block);
                Blocks.Remove(FindName("tablePhaseTimingDataContainer") as Block);
            }
            #endregion vehicle movements, phasing  and lane-grouping

            #region results

            // The analysis, model setting, cost, fuel and emission, and advanced parameter tables
            // are populated last, for every site type, with no block removed.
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
            #endregion results

        }

    }
}
