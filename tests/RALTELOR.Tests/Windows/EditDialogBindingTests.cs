using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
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
        /// Define CCGs' site group and group ID, the group's Use multiple sequences, Route Data's ID
        /// and speed settings, and Set Coordinates' five boxes.
        /// </summary>
        [Fact]
        public void NetworkRouteAndMapDialogEditsMarkTheirDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/defineccgsdialog.xaml", "NetworkCCG", "NetworkCCGID"));
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/CommonControlPhasingTimingDialog.xaml",
                "SelectedControlGroup.Is_multi_sequence_enabled"));
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/RouteDataWindow.xaml",
                "RouteID", "DesiredSpeedMethod", "DesiredSpeed", "LowerLimitOfSpeedEfficiency"));
            Assert.Empty(SilentBindings("UI/Windows/SetCoordinatesDialog.xaml",
                "Site.MapCoordinate.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Approach_start_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Approach_end_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Exit_start_point.CoordinateInputData",
                "SelectedSplitSiteLeg.Leg.Exit_end_point.CoordinateInputData"));
        }

        /// <summary>
        /// The scenario grids: a custom network scenario's name, and a demand scenario's ID and
        /// Analyse.
        /// </summary>
        [Fact]
        public void ScenarioGridEditsMarkTheirDialogsEdited()
        {
            Assert.Empty(SilentBindings("UI/Windows/NetworkWindows/NetworkScenarioDialog.xaml", "Name"));
            Assert.Empty(SilentBindings("UI/Windows/AssignSchemeDemandDialog.xaml", "ID", "Analyse"));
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
            XDocument xaml = XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", view));
            Assert.All(xaml.Descendants().Where(e => e.Name.LocalName == "ComboBox" && e.Attributes().All(a => a.Value != "MC_ForVehMov_Cbobox")),
                c => Assert.True(c.Attribute("ItemsSource") != null || c.HasElements, c.ToString()));
        }
    }
}
