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
        /// A site volume set's Volumes: the class columns edit the current leg's class volumes as
        /// the site's own Volumes dialog's do. Its Pedestrian Volumes: the crossings' volume and
        /// factors, the main crossing option and the slip lane crossing; each control that gives
        /// the quick input its target is bound on the property the quick input reads.
        /// </summary>
        [Fact]
        public void VolumeSetVolumesEditsMarkTheirDialogsEdited()
        {
            const string volumes = "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinVolumesDialog.xaml", peds = "UI/Windows/SiteVolumeStoreWindows/SiteVolumeBinPedestrianMovementsDialog.xaml";
            Assert.Empty(SilentBindings(volumes, "Volume"));
            Assert.Empty(SilentBindings(peds, "Volume", "PeakFlowFactor", "FlowScale", "GrowthRate", "PedMainCrossingVolumeOption", "SiteVolumeBin.CurrentLegForPed.MovementPedSlipLane.Exists"));
            XNamespace x = "http://schemas.microsoft.com/winfx/2006/xaml";
            XElement[] Lists(string view) => XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", view)).Descendants()
                .Where(e => e.Name.LocalName == "ListBox" && ((string)e.Attribute(x + "Name") ?? "").StartsWith("listbox_")).ToArray();
            foreach (XElement site in Lists("UI/Windows/VolumesDialog.xaml").Where(e => e.Attribute("Tag") != null || (string)e.Attribute(x + "Name") == "listbox_MC"))
            {
                XElement set = Lists(volumes).Single(e => (string)e.Attribute(x + "Name") == (string)site.Attribute(x + "Name"));
                foreach (string attribute in new[] { "Tag", "ItemTemplate", "DisplayMemberPath" })
                    Assert.Equal((string)site.Attribute(attribute), (string)set.Attribute(attribute));
                Assert.Equal(((string)site.Attribute("ItemsSource")).Replace("Site.", "SiteInternal."), (string)set.Attribute("ItemsSource"));
            }
            Assert.All(Lists(peds), l => Assert.Contains("SiteVolumeBin.CurrentLegForPed.", (string)l.Attribute("ItemsSource")));
            Assert.Equal(new[] { "Overall", "Separate" }, XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", peds)).Descendants().Where(e => e.Name.LocalName == "RadioButton")
                .Select(e => Regex.Match((string)e.Attribute("IsChecked") ?? "", @"enumSIPedMovMainCrossingVolumeOptions\.(\w+)").Groups[1].Value));
            var read = new Dictionary<string, string> { ["ValidatedNumericBox"] = "Text", ["TextBox"] = "Text", ["RadioButton"] = "IsChecked", ["CheckBox"] = "IsChecked", ["ComboBox"] = "SelectedValue" };
            Assert.All(XDocument.Load(Path.Combine(ResourceKeysTests.RepoRoot(), "src", peds)).Descendants().Where(e => (string)e.Attribute("GotFocus") == "QuickInputTarget_GotFocus"),
                e => Assert.StartsWith("{Binding ", (string)e.Attribute(read[e.Name.LocalName])));
        }
    }
}
