using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace RALTELOR.Tests.Resources
{
    public class ResourceKeysTests
    {
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static string RepoRoot()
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
    }
}
