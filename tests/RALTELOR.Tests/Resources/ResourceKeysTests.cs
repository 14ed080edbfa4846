using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using AlroVex.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI;
using Xunit;

namespace RALTELOR.Tests.Resources
{
    public class ResourceKeysTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        internal static string RepoRoot()
        {
            var dir = new DirectoryInfo(AppContext.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "RALTELOR.sln"))) dir = dir.Parent;
            return dir.FullName;
        }

        private static IEnumerable<string> SourceFiles(string root, string pattern) =>
            Directory.EnumerateFiles(Path.Combine(root, "src"), pattern, SearchOption.AllDirectories)
                .Where(f => !f.Contains(Path.DirectorySeparatorChar + "obj" + Path.DirectorySeparatorChar) && !f.Contains(Path.DirectorySeparatorChar + "bin" + Path.DirectorySeparatorChar));

        /// <summary>
        /// The keys of App.xaml and of the dictionaries it merges, read as XML.
        /// </summary>
        private static HashSet<string> ApplicationKeys(string root)
        {
            var keys = new HashSet<string>();
            XDocument app = XDocument.Load(Path.Combine(root, "src", "EVMEVIK", "App.xaml"));
            foreach (XElement e in app.Descendants())
            {
                if (e.Attribute(Xaml + "Key") is XAttribute key) keys.Add(key.Value);
                if (e.Name.LocalName == "ResourceDictionary" && (string)e.Attribute("Source") is string source)
                {
                    Match m = Regex.Match(source, @"^pack://application:,,,/([^;]+);component/(.+)$");
                    Assert.True(m.Success, source);
                    XDocument dictionary = XDocument.Load(Path.Combine(root, m.Groups[1].Value, m.Groups[2].Value));
                    foreach (XAttribute k in dictionary.Descendants().Select(d => d.Attribute(Xaml + "Key")).Where(a => a != null))
                        Assert.True(keys.Add(k.Value), "defined twice: " + k.Value);
                }
            }
            return keys;
        }

        [Fact]
        public void EveryLiteralKeyTheProgramLooksUpOrBindsIsDefined()
        {
            string root = RepoRoot();
            HashSet<string> defined = ApplicationKeys(root);
            var missing = new SortedSet<string>();

            // Keys a view defines in its own resources are found from the view itself.
            var local = new HashSet<string>();
            foreach (string file in SourceFiles(root, "*.xaml"))
            {
                string text = File.ReadAllText(file);
                var own = new HashSet<string>(Regex.Matches(text, "x:Key=\"([^\"]+)\"").Select(m => m.Groups[1].Value));
                local.UnionWith(own);
                foreach (Match m in Regex.Matches(text, @"\{(?:Static|Dynamic)Resource\s+(?:ResourceKey=)?([^}\s,{]+)\s*\}"))
                    if (!own.Contains(m.Groups[1].Value) && !defined.Contains(m.Groups[1].Value)) missing.Add(m.Groups[1].Value);
            }

            foreach (string file in SourceFiles(root, "*.cs"))
            {
                foreach (Match m in Regex.Matches(File.ReadAllText(file), @"\b(?:TryFindResource|FindResource|GetStringResource)\s*\(\s*""([^""]+)""\s*\)"))
                    if (!defined.Contains(m.Groups[1].Value) && !local.Contains(m.Groups[1].Value)) missing.Add(m.Groups[1].Value);
            }

            Assert.True(missing.Count == 0, "not defined: " + string.Join(", ", missing.Take(50)));
        }

        /// <summary>
        /// Keys the program builds at run time from a prefix and the number of an enum member
        /// (a cast to int, as its callers write them): every member the callers can reach has one.
        /// </summary>
        [Fact]
        public void EveryKeyBuiltFromAnEnumMemberIsDefined()
        {
            HashSet<string> defined = ApplicationKeys(RepoRoot());
            var families = new (string Prefix, Type Enum, string Suffix, int[] NotBuilt)[]
            {
                ("dialogtextAMSComboLOSTarget_", typeof(enumSILOS), "", []),
                ("dialogtextAMSComboPerfMeasure_", typeof(AlroVex.SI.Data.enumPerformanceMeasure), "", []),
                ("reportOptimumCycleTimeObjective_", typeof(AlroVex.SI.Data.enumPerformanceMeasure), "", []),
                ("dialogtextGeometryFillStyle_", typeof(enumSIFillStyles), "", []),
                ("dialogtextGeometryLaneCtrl_", typeof(enumSILaneControlTypes), "", []),
                ("dialogtextGeometrySlipLaneCtrl_", typeof(enumSILaneControlTypes), "", []),
                ("dialogtextGeometryLaneType_", typeof(enumSILaneTypes), "", []),
                ("dialogtextIntersectionApproachCtrl_", typeof(enumSIApproachControl), "", [0]),
                ("dialogtextIntersectionLegGeometry_", typeof(enumEditLegGeometry), "", [0]),
                ("dialogtextIntersectionSignalControl_", typeof(enumSISignalAnalysisMethods), "", []),
                ("enumTextSignalControlType_", typeof(enumSISignalAnalysisMethods), "", []),
                ("dialogtextNetworkTimingOffsetDefinition_", typeof(AlroVex.SI.Data.Network.enumOffsetDefinition), "", []),
                ("enumLicenseCategory_", typeof(enumSSLicenseCategory), "", []),
                ("enumSILicenseType_", typeof(AlroVex.SI.Licensing.enumSILicenseType), "", []),
                ("enumLicenseLevel_", typeof(AlroVex.SI.Licensing.enumSiLicenseLevel), "", []),
                ("enumMainCrossingOptionPeds_", typeof(enumSIPedMovMainCrossingVolumeOptions), "", []),
                ("enumSIRoundaboutCapacityMethod_", typeof(enumCapacityModel), "", []),
                ("dialogtextAMSRoundaboutCapacityMethod_", typeof(enumCapacityModel), "", []),
                ("reportSiteMultiSequenceHeader_", typeof(enumSIVariableRunIDs), "", [2]),
                ("table_name_", typeof(enumSIVariableRunIDs), "", []),
                ("brush_graph_", typeof(enumSIUserSettingsGraphSeriesProperites), "", []),
            };

            var missing = families
                .SelectMany(f => Enum.GetValues(f.Enum).Cast<object>().Select(Convert.ToInt32).Distinct()
                    .Where(v => !f.NotBuilt.Contains(v)).Select(v => f.Prefix + v + f.Suffix))
                .Where(k => !defined.Contains(k)).ToList();

            Assert.True(missing.Count == 0, "not defined: " + string.Join(", ", missing.Take(50)));
        }

        /// <summary>
        /// The graph pages chart each graph's data field (the totals 22 to 25 with their _ped,
        /// _person or _veh ending) from the graph rows of the site and network outputs.
        /// </summary>
        [Fact]
        public void EveryGraphDataFieldIsAColumnOfTheGraphRows()
        {
            foreach (int graph in Enum.GetValues(typeof(enumSIUserSettingsGraphSeriesProperites)))
            {
                string field = Strings.GetString("graph_datafieldname_" + graph) + (graph >= 22 ? "_veh" : "");
                Assert.True(typeof(AlroVex.SI.Data.Output_graph_tuple).GetProperty(field) != null, field);
                Assert.True(typeof(AlroVex.SI.Data.Output_network_graph_tuple).GetProperty(field) != null, field);
            }
        }
    }
}
