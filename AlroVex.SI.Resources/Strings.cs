using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace AlroVex.SI.Resources
{
    /// <summary>
    /// The program's strings. They are the sys:String entries of Dictionaries/Strings.xaml: the
    /// application merges that dictionary for FindResource and the XAML, and code that runs
    /// without WPF (the data model, through SIResourceManager.GetStringResource) reads the same
    /// file, embedded in this assembly, through GetString.
    /// </summary>
    public static class Strings
    {
        private const string XamlNamespace = "http://schemas.microsoft.com/winfx/2006/xaml";

        private static readonly Lazy<Dictionary<string, string>> _strings = new Lazy<Dictionary<string, string>>(Load);

        /// <summary>
        /// The string stored under key, or null when no string has that key.
        /// </summary>
        public static string GetString(string key)
        {
            if (key == null) return null;
            return _strings.Value.TryGetValue(key, out string value) ? value : null;
        }

        private static Dictionary<string, string> Load()
        {
            using Stream stream = typeof(Strings).Assembly.GetManifestResourceStream("AlroVex.SI.Resources.Dictionaries.Strings.xaml");
            XDocument document = XDocument.Load(stream, LoadOptions.PreserveWhitespace);
            return document.Root.Elements()
                .Where(e => e.Name.LocalName == "String")
                .ToDictionary(e => (string)e.Attribute(XName.Get("Key", XamlNamespace)), e => e.Value);
        }

        public static string Text_MovementGroupsStatus => GetString(nameof(Text_MovementGroupsStatus));

        public static string Text_VehicleMovementGroups_Actuated => GetString(nameof(Text_VehicleMovementGroups_Actuated));

        public static string Text_ActuatedTimingData => GetString(nameof(Text_ActuatedTimingData));

        public static string Edit_Configuration => GetString(nameof(Edit_Configuration));

        public static string Click_and_drag_sites_to_the_tree_on_the_left_to_create_sub_networks => GetString(nameof(Click_and_drag_sites_to_the_tree_on_the_left_to_create_sub_networks));

        /// <summary>
        /// The numbered texts of the timing reports.
        /// </summary>
        public static class Text
        {
            public static string Text19 => GetString("Text_" + nameof(Text19));

            public static string Text50 => GetString("Text_" + nameof(Text50));
        }
    }
}
