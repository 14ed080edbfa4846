using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AlroVex.SI.Resources;
using RALTELOR.Tests.Resources;
using Xunit;

namespace RALTELOR.Tests.Windows
{
    /// <summary>
    /// An edit dialog is marked edited by the SourceUpdated of its bindings
    /// (MasterSIProjectDBBasedDialog), which WPF raises only for bindings that set
    /// NotifyOnSourceUpdated; its OK submits and its Cancel undoes only an edited dialog.
    /// </summary>
    public class EditDialogBindingTests
    {
        /// <summary>
        /// The bindings of the view (a path under src/) to each of the given source paths, in
        /// markup or element form, that do not notify of their source updates. Each path must be
        /// bound in the view.
        /// </summary>
        private static IEnumerable<string> SilentBindings(string view, params string[] paths)
        {
            XDocument xaml = XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", view));
            var bindings = xaml.Descendants().SelectMany(e => e.Attributes()).Select(a => a.Value)
                .Select(v => (match: Regex.Match(v, @"^\{Binding\s+(?:Path=)?([^,\s}]+)"), notifies: v.Contains("NotifyOnSourceUpdated=True")))
                .Where(b => b.match.Success).Select(b => (path: b.match.Groups[1].Value, b.notifies))
                .Concat(xaml.Descendants().Where(e => e.Name.LocalName == "Binding" && e.Attribute("Path") != null)
                    .Select(e => (path: e.Attribute("Path").Value, notifies: (string)e.Attribute("NotifyOnSourceUpdated") == "True")))
                .ToList();
            foreach (string path in paths)
                Assert.True(bindings.Any(b => b.path == path), view + " binds no " + path);
            return bindings.Where(b => paths.Contains(b.path) && !b.notifies).Select(b => b.path).ToList();
        }

        /// <summary>
        /// The elements of the view (a path under src/).
        /// </summary>
        private static List<XElement> Elements(string view)
        {
            return XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", view)).Descendants().ToList();
        }

        /// <summary>
        /// The controls of the view that give the quick input its target on focus with no binding
        /// on the property its refreshQuickInputButton reads, which then throws.
        /// </summary>
        private static IEnumerable<string> UnboundQuickInputTargets(string view)
        {
            return Elements(view).Where(e => (string)e.Attribute("GotFocus") == "QuickInputTarget_GotFocus")
                .Where(e => !((string)e.Attribute(e.Name.LocalName switch { "RadioButton" or "CheckBox" => "IsChecked", "ComboBox" => "SelectedValue", _ => "Text" }) ?? "").StartsWith("{Binding "))
                .Select(e => e.ToString()).ToList();
        }

        /// <summary>
        /// The bindings of the view's editable DataGrid text columns.
        /// </summary>
        private static List<string> EditableTextCells(string view)
        {
            return Elements(view)
                .Where(e => e.Name.LocalName == "DataGridTextColumn" && (string)e.Attribute("IsReadOnly") != "True")
                .Select(e => (string)e.Attribute("Binding")).ToList();
        }

        /// <summary>
        /// Define CCGs' site group and group ID, the group's Use multiple sequences, Route Data's ID,
        /// speed settings and display options (each bound where its quick input reads it), and Set
        /// Coordinates' five boxes.
        /// </summary>
        [Fact]
        public void NetworkRouteAndMapDialogEditsMarkTheirDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/defineccgsdialog.xaml", "NetworkCCG", "NetworkCCGID"));
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml",
                "SelectedControlGroup.Is_multi_sequence_enabled"));
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/RouteDataWindow.xaml",
                "RouteID", "DesiredSpeedMethod", "DesiredSpeed", "LowerLimitOfSpeedEfficiency",
                "Is_time_distance_reverse_included", "ShowSecondaryPlatoons", "Time_distance_direction"));
            Assert.Empty(UnboundQuickInputTargets("UI/Windows/NetworkWindows/RouteDataWindow.xaml"));
            Assert.Empty(SilentBindings("UI/Windows/SetCoordinatesDialog.xaml",
                "Site.MapCoordinate.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Approach_start_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Approach_end_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Exit_start_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Exit_end_point.CoordinateInputData"));
        }

        /// <summary>
        /// The scenario grids: a custom network scenario's name, a demand scenario's ID and
        /// Analyse, and a site scenario's Analyse and custom scenario's ID. Each text cell writes on
        /// each key press: left to the row commit, its edit goes through the row's binding group,
        /// which does not notify.
        /// </summary>
        [Fact]
        public void ScenarioGridEditsMarkTheirDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/NetworkScenarioDialog.xaml", "Name"));
            Assert.Empty(SilentBindings("UI/Windows/AssignSchemeDemandDialog.xaml", "ID", "Analyse"));
            Assert.Empty(SilentBindings("UI/Windows/SiteScenariosDialog.xaml", "Analyse"));
            foreach (string view in new[] { "UI/Windows/NetworkWindows/NetworkScenarioDialog.xaml", "UI/Windows/AssignSchemeDemandDialog.xaml", "UI/Windows/SiteScenariosDialog.xaml" })
            {
                string cell = Assert.Single(EditableTextCells(view));
                Assert.Contains("NotifyOnSourceUpdated=True", cell);
                Assert.Contains("UpdateSourceTrigger=PropertyChanged", cell);
            }
        }

        /// <summary>
        /// Project Summary's OK and the summary it opens read the summary type and the hourly and
        /// annual options from the user settings: its radios write the type there, one
        /// enumSIProjectSummaryOptions value each, and its check boxes the options.
        /// </summary>
        [Fact]
        public void ProjectSummaryChoicesAreTheUserSettingsItsOKReads()
        {
            const string settings = "Source={x:Static classes:UserSettingsManager.Options_ProjectSummary}";
            List<XElement> controls = Elements("UI/Windows/ProjectSummaryDialog.xaml");
            List<string> radios = controls.Where(e => e.Name.LocalName == "RadioButton").Select(e => (string)e.Attribute("IsChecked") ?? "").ToList();
            Assert.All(radios, b => Assert.StartsWith("{Binding Summary_Input_Type, " + settings + ", Converter={StaticResource EnumToBooleanConverter}", b));
            Assert.Equal(Enum.GetNames<enumSIProjectSummaryOptions>().Select(o => "ConverterParameter={x:Static resources:enumSIProjectSummaryOptions." + o + "}}").Order(),
                radios.Select(b => b.Substring(b.IndexOf("ConverterParameter="))).Order());
            Assert.Equal(new[] { "Include_Hourly_Values", "Include_Annual_Values", "Include_Annual_Category_Values" }.Select(o => "{Binding " + o + ", " + settings + "}"),
                controls.Where(e => e.Attributes().Any(a => a.Name.LocalName == "Name" && a.Value.StartsWith("checkBox_Include")))
                    .Select(e => (string)e.Attribute("IsChecked")));
        }

        /// <summary>
        /// Site Volume Bin Data's movements, classes and bin, Vehicle Movement Definitions'
        /// movements, and Assign Bin Data's classes, zones and bin.
        /// </summary>
        [Fact]
        public void VolumeStoreDialogEditsMarkTheirDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/SiteVolumeStoreWindows/SITEVOLUMEBINDATADIALOG.xaml",
                "Exists", "IsIncluded", "Name", "SiteVolumeBin.ID", "SiteVolumeBin.Name", "SiteVolumeBin.Title", "SiteVolumeBin.Description"));
            Assert.Empty(SilentBindings("UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVehicleMovementDefinitionsDialog.xaml", "Exists"));
            Assert.Empty(SilentBindings("UI/Windows/AssignWindows/AssignBinDataDialog.xaml",
                "IsIncluded", "ID", "AssignVolumeBin.ID", "AssignVolumeBin.Description"));
        }

        /// <summary>
        /// Assign Data: the method radios (each writes the method its name says), the minimum
        /// demand option, the gap tolerance of the UE and SUE methods, and the trip factor grid's
        /// use and factor cells (the factor box the key handler looks up, written as typed).
        /// </summary>
        [Fact]
        public void AssignDataEditsMarkTheirDialogEdited()
        {
            const string view = "UI/Windows/AssignmentParametersWindow.xaml";
            Assert.Empty(SilentBindings(view, "AssignmentMethod", "IsMinimumSiteMovementDemandApplied", "UEGapTolerance", "SUEGapTolerance",
                "UseAssignRouteVolumeFactor", "AssignRouteVolumeFactor"));
            List<XElement> elements = Elements(view);
            string Attribute(string name, string attribute) =>
                (string)elements.Single(e => (string)e.Attribute(XName.Get("Name", "http://schemas.microsoft.com/winfx/2006/xaml")) == name).Attribute(attribute);
            foreach (string method in new[] { "StochasticUserEquilibrium", "UserEquilibrium", "Incremental", "AllOrNothing" })
            {
                Assert.True(System.Enum.IsDefined(typeof(AlroVex.SI.Resources.enumSIAssignParamMethod), method));
                Assert.Contains("ConverterParameter={x:Static resources:enumSIAssignParamMethod." + method + "}", Attribute("radioButton" + method, "IsChecked"));
            }
            Assert.Equal("False", Attribute("TripFactorGrid", "AutoGenerateColumns"));
            Assert.StartsWith("{Binding AssignRouteVolumeFactor,", Attribute("txtBoxVolumeFactor", "Text"));
            Assert.Contains("UpdateSourceTrigger=PropertyChanged", Attribute("txtBoxVolumeFactor", "Text"));
        }

        /// <summary>
        /// Common Control Phasing and Timing: the group's analysis method, the sequence's cycle
        /// time options, the phase data and the selected movement's advanced options. The phase
        /// data lists show the phases, and each control that feeds the quick input is bound on the
        /// property its refreshQuickInputButton reads.
        /// </summary>
        [Fact]
        public void CommonControlPhasingTimingEditsMarkTheirDialogEdited()
        {
            const string view = "UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml";
            Assert.Empty(SilentBindings(view, "Signal_analysis_method", "Cycle_time_option",
                "Practical_min_cycle_time_user", "Practical_min_cycle_time", "Optimum_cycle_time_lower_user", "Optimum_cycle_time_lower",
                "Is_variable", "IsReferencePhase", "Phase_time", "Phase_frequency", "Yellow_time", "All_red_time",
                "Is_early_cutoff", "Early_cutoff_forDialog", "Early_cutoff", "Is_late_start", "Late_start_forDialog", "Late_start",
                "Is_red_arrow_drop_off_enabled", "Undetected"));
            List<XElement> elements = Elements(view);
            foreach (string list in new[] { "PhaseHeader", "VariablePhase", "ReferencePhase", "PhaseTime", "PhaseFrequency", "YellowTime", "RedTime" })
                Assert.NotNull(elements.Single(e => e.Attributes().Any(a => a.Name.LocalName == "Name" && a.Value == "listbox_" + list)).Attribute("ItemsSource"));
            Assert.Empty(UnboundQuickInputTargets(view));
        }

        /// <summary>
        /// Common Control Phasing and Timing's Timing Options: each box of the site dialog's tab,
        /// under its name and binding, so the practical and optimum upper bounds, the maximum green
        /// percentages and the user-given cycle time its OK checks and the engine reads can be
        /// given; and the rounding and lane blockage check boxes.
        /// </summary>
        [Fact]
        public void CommonControlTimingOptionsHaveTheSiteDialogsBoxes()
        {
            const string view = "UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml";
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            List<XElement> site = Elements("UI/Windows/PhasingTimingDialog.xaml")
                .Single(e => (string)e.Attribute(x + "Name") == "tabitemTimingOptions").Descendants()
                .Where(e => e.Name.LocalName == "ValidatedNumericBox").ToList();
            List<XElement> group = Elements(view);
            Assert.Equal(10, site.Count);
            foreach (XElement box in site)
                Assert.Equal((string)box.Attribute("Text"), (string)group.Single(e => (string)e.Attribute(x + "Name") == (string)box.Attribute(x + "Name")).Attribute("Text"));
            Assert.Empty(SilentBindings(view, "Practical_cycle_rounding_applied", "Lane_blockage_effect_option"));
        }

        /// <summary>
        /// The dummy phase rows of both phasing dialogs list the phases, as the yellow time row
        /// does, and edit each phase's dummy and its minimum and maximum green (Program or User).
        /// </summary>
        [Fact]
        public void DummyPhaseRowsEditEachPhasesDummy()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (string view in new[] { "UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml", "UI/Windows/PhasingTimingDialog.xaml" })
            {
                Assert.Empty(SilentBindings(view, "Has_dummy", "Dummy_minimum_green_time_user", "Dummy_minimum_green_time",
                    "Dummy_maximum_green_time_user", "Dummy_maximum_green_time"));
                List<XElement> elements = Elements(view);
                string Phases(string list) => (string)elements.Single(e => (string)e.Attribute(x + "Name") == "listbox_" + list).Attribute("ItemsSource");
                Assert.All(new[] { "DummyExists", "DummyMinGreen", "DummyMaxGreen" }, l => Assert.Equal(Phases("YellowTime"), Phases(l)));
            }
        }

        /// <summary>
        /// Site Demand &amp; Sensitivity's analysis: each item's number is the option the input
        /// report, the output headers and the graphs name for its section (as the output records the
        /// analysis it ran), printed under the item's own name.
        /// </summary>
        [Fact]
        public void EachDemandAndSensitivityAnalysisIsReadAsTheDialogNumbersIt()
        {
            Dictionary<string, int> items = Elements("UI/Windows/DemandAndSensitivityAnalysisDialog.xaml")
                .First(e => ((string)e.Attribute("SelectedValue") ?? "").StartsWith("{Binding Analysis_option,")).Elements()
                .ToDictionary(i => (string)i.Attribute("Content"), i => (int)i.Descendants().Single(t => t.Name.LocalName == "Int32"));
            Assert.All(items, i => Assert.Equal(i.Key, Strings.GetString("dialogtextDemandAndSensitivityAnalysisMethod_" + i.Value)));
            var readers = new Dictionary<string, Enum[]>
            {
                ["No analysis"] = [enumSIAnalysisOptions.None, enumSIAnalysisOptions.NoAnalysis, enumMIMEVIAAnalysisMethod.Standard, enumSINARAnalysisMethod.DegreeOfSaturation],
                ["Sensitivity analysis"] = [enumSIAnalysisOptions.Sensitivity, enumSIAnalysisOptions.SensitivityAnalysis, enumSIAnalysisOptions.Cycle_time, enumSIAnalysisOptions.ADJUST_FLOWS,
                    enumMIMEVIAAnalysisMethod.SensitivityAnalysis, enumSINARAnalysisMethod.Sensitivity],
                ["Design life analysis"] = [enumSIAnalysisOptions.DesignLife, enumSIAnalysisOptions.DesignLifeAnalysis, enumSIAnalysisOptions.Design_life, enumSIAnalysisOptions.TimetoFailure,
                    enumMIMEVIAAnalysisMethod.DesignLifeAnalysis, enumSINARAnalysisMethod.DesignLife],
                ["Flow scale analysis"] = [enumSIAnalysisOptions.FlowScale, enumSIAnalysisOptions.FlowScaleAnalysis, enumSIAnalysisOptions.Flow_scale, enumSIAnalysisOptions.FLOW_SCALE,
                    enumMIMEVIAAnalysisMethod.FlowScaleAnalysis, enumSINARAnalysisMethod.FlowScale],
            };
            Assert.All(readers, r => Assert.All(r.Value, o => Assert.Equal(items[r.Key], Convert.ToInt32(o))));
        }

        /// <summary>
        /// Both phasing dialogs list the two signal analysis methods, fixed-time and actuated, each
        /// named by its number; the names the report headers test for an actuated site are the
        /// actuated method, the others fixed-time, which they head pretimed for US customary units.
        /// </summary>
        [Fact]
        public void BothPhasingDialogsListTheMethodsTheHeadersTellApart()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (string view in new[] { "UI/Windows/PhasingTimingDialog.xaml", "UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml" })
                Assert.Equal(new[] { ("dialogtextIntersectionSignalControl_" + (int)enumSISignalAnalysisMethods.FixedTime, "FixedTime"), ("dialogtextIntersectionSignalControl_" + (int)enumSISignalAnalysisMethods.Actuated, "Actuated") },
                    Elements(view).Single(e => (string)e.Attribute(x + "Name") == "comboboxSignalAnalysisMethod").Elements()
                        .Select(i => (Regex.Match((string)i.Attribute("Content"), @"Resource (\w+)").Groups[1].Value, Regex.Match((string)i.Attribute("Tag"), @"\.(\w+)\}").Groups[1].Value)));
            string[] actuated = { "Actuated", "Metering", "ISOLATEDSITE", "Isolated", "ISOLATED", "Conventional_isolated", "RBT", "ControlParameters", "SiteSpecifiedPhases",
                "Pedal_Cycles", "PermittedMovementsMethod", "All_Red", "SIGCALC", "dtSadSActuatedDiagramWithUserSpecifiedMaximumGreenTimes" };
            Assert.All(Enum.GetNames<enumSISignalAnalysisMethods>(), n => Assert.Equal(actuated.Contains(n) ? enumSISignalAnalysisMethods.Actuated : enumSISignalAnalysisMethods.FixedTime, Enum.Parse<enumSISignalAnalysisMethods>(n)));
            Assert.Equal(new[] { "Fixed time", "Actuated", "Fixed time", "Actuated" },
                new[] { "dialogtextIntersectionSignalControl_0", "dialogtextIntersectionSignalControl_1", "enumTextSignalControlType_0", "enumTextSignalControlType_1" }.Select(Strings.GetString));
            Assert.All(new Enum[] { enumSISignalControlType.Pretimed, enumSISignalUnitsType.PRETIMED, enumSISignalUnitTypes.PENNI }, u => Assert.Equal((int)enumSIUnits.US, Convert.ToInt32(u)));
        }

        /// <summary>
        /// Site Demand &amp; Sensitivity's result target: what the result is for, the lane and its
        /// approach, the vehicle movement and its class, the pedestrian movement and the approach;
        /// each of its combos has items (the class list's come from the code-behind).
        /// </summary>
        [Fact]
        public void DemandAndSensitivityTargetEditsMarkTheirDialogEdited()
        {
            const string view = "UI/Windows/DemandAndSensitivityAnalysisDialog.xaml";
            Assert.Empty(SilentBindings(view, "Option", "Lane_origin", "Laneno", "Vehmov_origin", "Vehmov_dest", "MC_class",
                "Pedmov_option", "Pedmov_origin", "Leg_origin"));
            Assert.All(Elements(view).Where(e => e.Name.LocalName == "ComboBox" && e.Attributes().All(a => a.Value != "MC_ForVehMov_Cbobox")),
                c => Assert.True(c.Attribute("ItemsSource") != null || c.HasElements, c.ToString()));
        }

        /// <summary>
        /// A site volume set's Volumes: the class columns edit the current leg's class volumes as
        /// the site's own Volumes dialog's do. Its Pedestrian Volumes: the crossings' volume and
        /// factors, the main crossing option and the slip lane crossing; each control that gives
        /// the quick input its target is bound on the property the quick input reads.
        /// </summary>
        [Fact]
        public void VolumeSetVolumesEditsMarkTheirDialogsEdited()
        {
            const string volumes = "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVolumesDialog.xaml", peds = "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinPedestrianMovementsDialog.xaml";
            Assert.Empty(SilentBindings(volumes, "VolumeForSeparate", "VolumeForPercentage", "VolumeForTotalVeh", "VolumeTotalForSeparate", "VolumeTotalForPercentage", "VolumeTotalForTotalVeh"));
            Assert.Empty(SilentBindings(peds, "Volume", "PeakFlowFactor", "FlowScale", "GrowthRate", "PedMainCrossingVolumeOption", "MovementPedSlipLane.Exists"));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement[] Lists(string view) => Elements(view)
                .Where(e => e.Name.LocalName == "ListBox" && ((string)e.Attribute(x + "Name") ?? "").StartsWith("listbox_")).ToArray();
            foreach (XElement site in Lists("UI/Windows/VolumesDialog.xaml").Where(e => e.Attribute("Tag") != null || (string)e.Attribute(x + "Name") == "listbox_MC"))
            {
                XElement set = Lists(volumes).Single(e => (string)e.Attribute(x + "Name") == (string)site.Attribute(x + "Name"));
                foreach (string attribute in new[] { "Tag", "ItemTemplate", "DisplayMemberPath" })
                    Assert.Equal((string)site.Attribute(attribute), (string)set.Attribute(attribute));
                Assert.Equal(((string)site.Attribute("ItemsSource")).Replace("Site.", "SiteInternal."), (string)set.Attribute("ItemsSource"));
            }
            Assert.All(Lists(peds), l => Assert.Contains("SiteVolumeBin.CurrentLegForPed.", (string)l.Attribute("ItemsSource")));
            Assert.Equal(new[] { "Overall", "Separate" }, Elements(peds).Where(e => e.Name.LocalName == "RadioButton")
                .Select(e => Regex.Match((string)e.Attribute("IsChecked") ?? "", @"enumSIPedMovMainCrossingVolumeOptions\.(\w+)").Groups[1].Value));
            Assert.Empty(UnboundQuickInputTargets(peds));
            // The slip lane check box's record, which its quick input gives to the scope, is the current leg.
            Assert.Equal("{Binding SiteVolumeBin.CurrentLegForPed, ElementName=dialog}", (string)Elements(peds).Single(e => (string)e.Attribute(x + "Name") == "checkBoxShowSlip").Attribute("DataContext"));
        }

        /// <summary>
        /// A set's Volumes and Pedestrian Movements dialogs' Quick Input buttons are enabled by the
        /// dialog's IsQuickInputEnabled (as Demand's is), which each target sets on focus and
        /// clears when focus leaves it, so with no target (the dialog just opened, or focus gone
        /// to a non-target) no click reaches the handler that reads the target.
        /// </summary>
        [Fact]
        public void VolumeSetQuickInputButtonsAreEnabledOnlyWithATarget()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            foreach (string view in new[] { "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVolumesDialog.xaml", "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinPedestrianMovementsDialog.xaml" })
            {
                List<XElement> elements = Elements(view);
                Assert.Equal("dialog", (string)elements[0].Attribute(x + "Name"));
                XElement[] buttons = elements.Where(e => (string)e.Attribute("Click") == "QuickInputButton_Click").ToArray();
                Assert.NotEmpty(buttons);
                Assert.All(buttons, e => Assert.Equal("{Binding IsQuickInputEnabled, ElementName=dialog}", (string)e.Attribute("IsEnabled")));
                Assert.All(elements.Where(e => (string)e.Attribute("GotFocus") == "QuickInputTarget_GotFocus"), e => Assert.Equal("QuickInputTarget_LostFocus", (string)e.Attribute("LostFocus")));
            }
        }

        /// <summary>
        /// A site volume set's Volume Factors show their rows as the site's own Volumes dialog
        /// does: a movement's factor over its classes (all classes) read only, a class record's
        /// (one class) to edit.
        /// </summary>
        [Fact]
        public void VolumeSetFactorsShowTheirRowsAsTheSitesVolumesDialog()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            IEnumerable<string> Templates(string view) => Elements(view).Single(e => (string)e.Attribute(x + "Name") == "listbox_VolumeFactors_PeakFlow").Descendants()
                .Select(e => e.Name.LocalName + string.Concat(e.Attributes().Select(a => " " + a)));
            Assert.Equal(Templates("UI/Windows/VolumesDialog.xaml"), Templates("UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVolumesDialog.xaml"));
        }

        /// <summary>
        /// Site Volume Bin Data's Leg Geometry has the four choices of the site's Intersection
        /// dialog, bound the same way, and the assign bin calculator lists a list the project has.
        /// </summary>
        [Fact]
        public void VolumeStoreChoiceListsHaveTheirItems()
        {
            IEnumerable<string> LegGeometry(string view) => Elements(view).Single(e => e.Name.LocalName == "ComboBox" && e.Attributes().Any(a => a.Value.Contains("SelectedItem.LegGeometry")))
                .DescendantsAndSelf().Select(e => string.Concat(e.Attributes().Where(a => a.Value.StartsWith("{Binding SelectedItem.LegGeometry") || e.Name.LocalName == "ComboBoxItem").Select(a => " " + a)));
            Assert.Equal(LegGeometry("UI/Windows/IntersectionDialog.xaml"), LegGeometry("UI/Windows/SiteVolumeStoreWindows/SITEVOLUMEBINDATADIALOG.xaml"));
            string bins = Regex.Match((string)Elements("UI/Windows/AssignWindows/AssignVolumeBinCalculatorDialog.xaml").Single(e => e.Attributes().Any(a => a.Value == "comboboxAssignBin")).Attribute("ItemsSource"), @"^\{Binding Project\.(\w+), ElementName=dialog\}$").Groups[1].Value;
            Assert.Equal(typeof(IEnumerable<AlroVex.SI.Data.AssignVolumeBin>), typeof(AlroVex.SI.Data.Project).GetProperty(bins)?.PropertyType);
        }

        /// <summary>
        /// The volume set's main crossing volume options: Overall writes the default under which
        /// the displays, reports and comparisons take the leg's main crossing volume, Separate the
        /// option under which they take each crossing's and stage's own volume; each is printed
        /// under its name.
        /// </summary>
        [Fact]
        public void TheMainCrossingVolumeOptionsAreTheTwoTheReadersTellApart()
        {
            string[] separate = { "Separate", "Never", "IncludedInTotals", "Road2" };
            Assert.Equal(default, enumSIPedMovMainCrossingVolumeOptions.Overall);
            Assert.All(Enum.GetNames<enumSIPedMovMainCrossingVolumeOptions>(), n => Assert.Equal(separate.Contains(n) ? enumSIPedMovMainCrossingVolumeOptions.Separate : enumSIPedMovMainCrossingVolumeOptions.Overall,
                Enum.Parse<enumSIPedMovMainCrossingVolumeOptions>(n)));
            Assert.Equal(new[] { "Overall", "Separate" }, new[] { enumSIPedMovMainCrossingVolumeOptions.Overall, enumSIPedMovMainCrossingVolumeOptions.Separate }.Select(o => Strings.GetString("enumMainCrossingOptionPeds_" + (int)o)));
        }

        /// <summary>
        /// Common Control Phasing and Timing's rounding and lane blockage check boxes are Quick
        /// Input targets on the tab of a Quick Input button, and their paths are properties of the
        /// sites' sequences, which the button's click writes for the groups chosen.
        /// </summary>
        [Fact]
        public void TheGroupTimingCheckBoxesAreQuickInputTargets()
        {
            foreach (string path in new[] { "Practical_cycle_rounding_applied", "Lane_blockage_effect_option" })
            {
                XElement box = Elements("UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml")
                    .Single(e => e.Name.LocalName == "CheckBox" && ((string)e.Attribute("IsChecked") ?? "").StartsWith("{Binding " + path + ","));
                Assert.Equal(("QuickInputTarget_GotFocus", "QuickInputTarget_LostFocus"), ((string)box.Attribute("GotFocus"), (string)box.Attribute("LostFocus")));
                Assert.Contains(box.Ancestors().First(e => e.Name.LocalName == "TabItem").Descendants(), e => (string)e.Attribute("Click") == "QuickInputButton_Click");
                Assert.True(typeof(AlroVex.SI.Data.Sequence).GetProperty(path).CanWrite);
            }
        }

        /// <summary>
        /// Both Volumes dialogs' class and total cells bind the members of the volume form, the
        /// paths their Quick Input names: the separate form's outside the style's triggers, the
        /// percentage and total and vehicles forms' under a trigger on the form of the cell's
        /// movement. Each bound member takes a value; the trigger paths read the form.
        /// </summary>
        [Fact]
        public void TheVolumesDialogsCellsBindTheMembersOfTheVolumeForm()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            Dictionary<string, string> Texts(XElement style, Type record, string formPath)
            {
                Assert.Equal(typeof(enumSIVolumeDataMethods), formPath.Split('.').Aggregate(record, (t, p) => t.GetProperty(p).PropertyType));
                return style.Descendants().Where(e => e.Name.LocalName == "Setter" && (string)e.Attribute("Property") == "Text").ToDictionary(
                    s => s.Parent.Name.LocalName == "DataTrigger" ? Regex.Match((string)s.Parent.Attribute("Value"), @"^\{x:Static resources:enumSIVolumeDataMethods\.(\w+)\}$").Groups[1].Value : "Volume",
                    s =>
                    {
                        string path = Regex.Match((string)s.Attribute("Value"), @"^\{Binding (\w+), NotifyOnSourceUpdated=True\}$").Groups[1].Value;
                        Assert.True(record.GetProperty(path).CanWrite, path);
                        if (s.Parent.Name.LocalName == "DataTrigger")
                            Assert.Equal("{Binding " + formPath + "}", (string)s.Parent.Attribute("Binding"));
                        return path;
                    });
            }
            foreach (string view in new[] { "UI/Windows/VolumesDialog.xaml", "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVolumesDialog.xaml" })
            {
                List<XElement> elements = Elements(view);
                XElement Style(XElement e) => e.Descendants().Single(d => d.Name.LocalName == "Style");
                Assert.Equal(new Dictionary<string, string> { ["Volume"] = "VolumeForSeparate", ["Percentage"] = "VolumeForPercentage", ["TotalVeh"] = "VolumeForTotalVeh" },
                    Texts(Style(elements.Single(e => (string)e.Attribute(x + "Key") == "datatemplateClassVolume")), typeof(AlroVex.SI.Data.Movement_vehicle_od_mc), "Movement_vehicle_od.Site.Volume_data_method"));
                Assert.Equal(new Dictionary<string, string> { ["Volume"] = "VolumeTotalForSeparate", ["Percentage"] = "VolumeTotalForPercentage", ["TotalVeh"] = "VolumeTotalForTotalVeh" },
                    Texts(Style(elements.Single(e => (string)e.Attribute(x + "Name") == "listbox_Total")), typeof(AlroVex.SI.Data.Movement_vehicle_od), "Site.Volume_data_method"));
            }
            // The Volumes view's edit cells of a site and of a set take vehicles, with the light vehicles the remainder.
            Assert.All(new[] { "VolumeSlidePanelEditLegTemplate", "VolumeSlidePanelEditSiteVolumeBinLegTemplate" }, key => Assert.Equal(new[] { "VolumeForTotalVeh", "VolumeTotalForTotalVeh" },
                Elements("UI/Windows/SlidePanels/Site/SiteVolumesSlidePanel.xaml").Single(e => (string)e.Attribute(x + "Key") == key).Descendants().Where(e => e.Name.LocalName == "ValidatedNumericBox")
                    .Select(b => Regex.Match((string)b.Attribute("Text"), @"^\{Binding (\w+), NotifyOnSourceUpdated=True\}$").Groups[1].Value)));
        }

        /// <summary>
        /// The Options dialog's "Same as Volumes dialog" box writes the user setting the displays
        /// read to follow the Volumes dialog's form, as the signal timing box below it writes its
        /// setting; the setting is saved with the user settings.
        /// </summary>
        [Fact]
        public void SameAsVolumesDialogWritesTheSettingTheDisplaysRead()
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            Match binding = Regex.Match((string)Elements("UI/Windows/InterfaceOptionsDialog.xaml").Single(e => (string)e.Attribute(x + "Name") == "CheckboxSameAsVolDialog").Attribute("IsChecked") ?? "",
                @"^\{Binding Path=(\w+), Source=\{x:Static classes:UserSettingsManager\.Options_VolumeDisplay\}, Mode=TwoWay, NotifyOnSourceUpdated=True\}$");
            Assert.Equal(nameof(AlroVex.SI.UI.UserSettings.Options_VolumeDisplay.IsVolDisplayMethodSameAsVolEntryMethod), binding.Groups[1].Value);
            Assert.NotNull(typeof(AlroVex.SI.UI.UserSettings.Options_VolumeDisplay).GetProperty(binding.Groups[1].Value).GetCustomAttributes(typeof(System.Runtime.Serialization.DataMemberAttribute), false).SingleOrDefault());
        }

        /// <summary>
        /// The items of the view's combo bound to the path: each item's text (the string its
        /// resource names, where it names one) and number.
        /// </summary>
        private static Dictionary<string, int> ComboItems(string view, string path)
        {
            return Elements(view).First(e => ((string)e.Attribute("SelectedValue") ?? "").StartsWith("{Binding " + path + ",")).Elements().Where(i => i.Name.LocalName == "ComboBoxItem")
                .ToDictionary(i => Regex.Match((string)i.Attribute("Content"), @"^\{DynamicResource (\w+)\}$") is { Success: true } key ? Strings.GetString(key.Groups[1].Value) : (string)i.Attribute("Content"),
                    i => (int)i.Descendants().Single(t => t.Name.LocalName == "Int32"));
        }

        /// <summary>
        /// The Geometry dialog's lane configuration and lane type and Vehicle Movement Data's
        /// coordination type: each item's number is the option the readers' names take (the OK's
        /// lane run and slip lane checks, the intersection preview, the input report's segment 2
        /// columns, the lane change and gap acceptance pages, the coordination footnotes), and the
        /// input report prints each lane configuration and type under the item's own name.
        /// </summary>
        [Fact]
        public void LaneConfigurationsLaneTypesAndCoordinationTypesAreReadAsTheDialogsNumberThem()
        {
            var readers = new Dictionary<string, Enum[]>
            {
                ["Normal"] = [enumSILaneConfigurations.Normal, enumSILaneConfigurations.SingleSegment, enumSILaneConfigurations.full, AlroVex.SI.Data.enumLaneConfiguration.Normal],
                ["Two segment"] = [enumSILaneConfigurations.TwoSegment, enumSILaneConfigurations.R, enumSILaneConfigurations.LeftTurnShareThrough, enumSILaneConfigurations.LANE_DISPLAY_ONLY,
                    enumSILaneConfigurations.Merge, AlroVex.SI.Data.enumLaneConfiguration.kTwoSegment, AlroVex.SI.Data.enumLaneConfiguration.Extended],
                ["Two segment continuous"] = [enumSILaneConfigurations.TwoSegmentContinuous],
                ["Short"] = [enumSILaneConfigurations.Short],
            };
            Dictionary<string, int> items = ComboItems("UI/Windows/GeometryDialog.xaml", "Configuration");
            Assert.Equal(readers.Keys, items.Keys);
            Assert.All(readers, r => Assert.All(r.Value, o => Assert.Equal(items[r.Key], Convert.ToInt32(o))));
            Assert.DoesNotContain((int)enumSILaneConfigurations.Slip, items.Values);

            readers = new Dictionary<string, Enum[]>
            {
                ["Normal"] = [enumSILaneTypes.Approach, enumSILaneTypes.Shared, enumLaneTypes.Approach],
                ["Bypass"] = [enumSILaneTypes.Bypass],
                ["Slip"] = [enumSILaneTypes.Slip, enumLaneTypes.Slip],
                ["Low-angle slip"] = [enumSILaneTypes.LowAngleSlip, enumLaneType.BUS],
            };
            items = ComboItems("UI/Windows/GeometryDialog.xaml", "Type");
            Assert.Equal(readers.Keys, items.Keys);
            Assert.All(readers, r => Assert.All(r.Value, o => Assert.Equal(items[r.Key], Convert.ToInt32(o))));

            items = ComboItems("UI/Windows/VehicleMovementDataDialog.xaml", "Coordination_type");
            Assert.Equal(new[] { items["Coordinated"], items["Arrival percentage"] }, new[] { (int)enumSICoordinationType.Off, (int)enumSICoordinationType.Super });
            Assert.Equal(new[] { items["Coordinated"], items["Arrival percentage"] }, new[] { (int)enumSILegCoordinationType.Coordinated, (int)enumSILegCoordinationType.CoordinatedArrivalPercentage });
        }

        /// <summary>
        /// The roundabout capacity model radios and the ID suffix radios of Interface Options:
        /// each radio's number is the option its readers' name takes (the input report's model
        /// tables, the imported scenario's and a copy's ID).
        /// </summary>
        [Theory]
        [InlineData("UI/Windows/RoundaboutsDialog.xaml", "Radio_Button_Mimevia_Std", enumRouUnifiedOrCanadianModel.Standard)]
        [InlineData("UI/Windows/RoundaboutsDialog.xaml", "Radio_Button_USHCM2010", enumRouUnifiedOrCanadianModel.HCM2010)]
        [InlineData("UI/Windows/RoundaboutsDialog.xaml", "Radio_Button_USHCM2015", enumRouUnifiedOrCanadianModel.HCM2015)]
        [InlineData("UI/Windows/InterfaceOptionsDialog.xaml", "Number", enumSIIDSuffixOptions.Number)]
        [InlineData("UI/Windows/InterfaceOptionsDialog.xaml", "Letter", enumSIIDSuffixOptions.Letter)]
        public void EachRadioIsReadAsTheOptionItNumbers(string view, string radio, Enum option)
        {
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement button = Elements(view).Single(e => e.Name.LocalName == "RadioButton" && ((string)e.Attribute(x + "Name") == radio || (string)e.Attribute("Content") == radio));
            Assert.Equal(Convert.ToInt32(option), int.Parse(Regex.Match((string)button.Attribute("IsChecked"), @"ConverterParameter=(\d+)").Groups[1].Value));
        }

        /// <summary>
        /// Site and network Demand &amp; Sensitivity: the analysis method, the flow scale range or
        /// constant factor, the selected sensitivity group's parameter, range, increment or constant
        /// factor, the design life years, growth model or constant years, and the result target
        /// each mark the dialog edited, and each is a writable member of the record its group binds
        /// (the analysis's flow scale, selected sensitivity group and design life), which the
        /// engine and the input reports read; the selected group's boxes follow the group radios.
        /// </summary>
        [Fact]
        public void DemandAndSensitivityInputsMarkTheirDialogsEditedAndBindWhatTheAnalysisReads()
        {
            foreach (string view in new[] { "UI/Windows/DemandAndSensitivityAnalysisDialog.xaml", "UI/Windows/NetworkWindows/NetworkDemandAndSensitivityAnalysisDialog.xaml" })
            {
                Assert.Empty(SilentBindings(view, "Analysis_option", "Lower", "Upper", "Increment", "Constant_factor", "Is_constant_factor_applied", "Selected_parameter",
                    "Years", "Growth_model", "Constant_num_years", "Is_constant_num_years_applied", "Option"));
                var groups = Elements(view).Where(e => Regex.IsMatch((string)e.Attribute("DataContext") ?? "", @"^\{Binding (Flowscale|SelectedSensitivityGroup|DesignLife)\}$")).ToList();
                Assert.Equal(3, groups.Count);
                foreach (XElement group in groups)
                {
                    Type record = typeof(AlroVex.SI.Data.Analysis).GetProperty(Regex.Match((string)group.Attribute("DataContext"), @"Binding (\w+)").Groups[1].Value).PropertyType;
                    Assert.All(group.Descendants().SelectMany(e => e.Attributes()).Select(a => Regex.Match(a.Value, @"^\{Binding (\w+),")).Where(m => m.Success),
                        m => Assert.True(record.GetProperty(m.Groups[1].Value)?.CanWrite, record.Name + " has no writable " + m.Groups[1].Value));
                }
            }
            var analysis = new AlroVex.SI.Data.Analysis();
            List<string> changed = new List<string>();
            analysis.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            analysis.Selected_sensitivity_groupno = (int)AlroVex.SI.Data.enumDemandSensitivityGroups.roundaboutParameters;
            Assert.Contains(nameof(analysis.SelectedSensitivityGroup), changed);
        }

        /// <summary>
        /// Each Demand &amp; Sensitivity choice is numbered as its readers number it: the network's
        /// analysis methods as the site's, its result targets as the network pages read them (and
        /// the input report names them), the sensitivity parameter the demand flow scale the
        /// roundabout and sign control pages test, and the growth models as the volume calculators
        /// grow flows (0 uniform, the stand-in's linear).
        /// </summary>
        [Fact]
        public void DemandAndSensitivityChoicesAreNumberedAsTheirReadersNumberThem()
        {
            const string site = "UI/Windows/DemandAndSensitivityAnalysisDialog.xaml", network = "UI/Windows/NetworkWindows/NetworkDemandAndSensitivityAnalysisDialog.xaml";
            Assert.Equal(ComboItems(site, "Analysis_option"), ComboItems(network, "Analysis_option"));
            Assert.Contains(Elements(network), e => (string)e.Attribute("DataContext") == "{Binding Network.NetworkResultTarget_DemandSensitivity, ElementName=dialog}"
                && ((string)e.Attribute("SelectedValue") ?? "").StartsWith("{Binding Option,"));
            Dictionary<string, int> targets = ComboItems(network, "Option");
            Assert.Equal(new[] { (int)enumSINetworkAnalysisResultOptions.Vehicles, (int)enumSINetworkAnalysisResultOptions.Pedestrians, (int)enumSINetworkAnalysisResultOptions.Persons },
                new[] { targets["Vehicles"], targets["Pedestrians"], targets["Persons"] });
            Assert.All(targets, t => Assert.Equal(t.Key, Strings.GetString("dialogtextNetworkDemandAndSensitivityAnalysisFor_" + t.Value)));
            foreach (string view in new[] { site, network })
            {
                Assert.Equal(new Dictionary<string, int> { ["Demand flow scale"] = (int)enumTreeCollectionDataItem.Sensitivity_Demand_flow_scale }, ComboItems(view, "Selected_parameter"));
                Assert.Equal(new Dictionary<string, int> { ["Uniform"] = (int)AlroVex.SI.UI.enumVolumeCalculatorGrowthModel.Uniform, ["Compound"] = (int)AlroVex.SI.UI.enumVolumeCalculatorGrowthModel.Compound },
                    ComboItems(view, "Growth_model"));
            }
        }

        /// <summary>
        /// Both pedestrian dialogs' selectors list the diagonal crossing, and with it selected
        /// (CurrentLegForPed) each grid column lists the diagonal's own record and binds members
        /// that record's type has.
        /// </summary>
        [Theory]
        [InlineData("UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinPedestrianMovementsDialog.xaml", "SiteVolumeBin", typeof(AlroVex.SI.Data.SiteVolumeMovPed))]
        [InlineData("UI/Windows/PedestrianMovementsDialog.xaml", "Site", typeof(AlroVex.SI.Data.Movement_ped))]
        public void PedestrianGridsShowTheDiagonalCrossingsCells(string view, string owner, Type diagonal)
        {
            List<XElement> elements = Elements(view);
            Assert.All(elements.Where(e => e.Name.LocalName == "ApproachSelector"),
                s => Assert.Equal("{Binding " + owner + ".SortedLegsForPedWithDiagonalCrossing, ElementName=dialog}", (string)s.Attribute("ItemsSource")));
            List<XElement> lists = elements.Where(e => e.Name.LocalName == "ListBox").ToList();
            Assert.NotEmpty(lists);
            foreach (XElement list in lists)
            {
                string path = Regex.Match((string)list.Attribute("ItemsSource"), @"^\{Binding " + owner + @"\.CurrentLegForPed\.(\w+),").Groups[1].Value;
                Assert.Equal(typeof(IEnumerable<>).MakeGenericType(diagonal), diagonal.GetProperty(path)?.PropertyType);
                Assert.All(list.Descendants().SelectMany(e => e.Attributes()).Select(a => Regex.Match(a.Value, @"^\{Binding (\w+),")).Where(m => m.Success),
                    m => Assert.True(diagonal.GetProperty(m.Groups[1].Value)?.CanWrite, diagonal.Name + " has no writable " + m.Groups[1].Value));
            }
        }
    }
}
