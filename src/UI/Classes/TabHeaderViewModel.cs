/*
 * Backs one tab's header with observable properties generated by the MVVM Toolkit, deriving
 * display and search strings from up to two attached data objects. Assigning DataItem1 or
 * DataItem2 runs its change hook, which passes the object through SetDataItemValues and copies the
 * resulting ID, name, header, content and type strings into that slot's properties. FullTabName
 * splits itself into a secondary prefix and a main name whenever it is set. Computed properties
 * such as FormattedHeader, SecondaryContent and AdditionalTabNote are worked out on each read and
 * are re-announced through the NotifyPropertyChangedFor attributes on the fields they depend on.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace AlroVex.SI.UI.Classes
{
    /// <summary>
    /// ViewModel for a tab item, including its header and references to loaded data items.
    /// Implements <see cref="ObservableObject"/> to provide property change notifications.
    /// </summary>
    internal partial class TabHeaderViewModel : ObservableObject
    {
        [ObservableProperty] private ImageSource icon;

        [ObservableProperty] private string fullTabName;
        /// <summary>
        /// ShortTabName is the text after the bracketed prefix in FormattedHeader, so a change to
        /// it also raises a change for FormattedHeader.
        /// </summary>
        [ObservableProperty][NotifyPropertyChangedFor(nameof(FormattedHeader))] private string shortTabName;
        [ObservableProperty] private string secondaryTabName;

        /// <summary>
        /// Changing either data item object or DataItem1ID re-announces FormattedHeader, whose
        /// bracket text depends on which slots are filled and on the first slot's ID.
        /// </summary>
        [ObservableProperty][NotifyPropertyChangedFor(nameof(FormattedHeader))] 
        private object dataItem1;
        [ObservableProperty][NotifyPropertyChangedFor(nameof(FormattedHeader))] 
        private string dataItem1ID;
        [ObservableProperty] private string dataItem1Name;
        [ObservableProperty] private string dataItem1Header;
        [ObservableProperty] private string dataItem1Content;
        [ObservableProperty] private string dataItem1Type;

        [ObservableProperty][NotifyPropertyChangedFor(nameof(FormattedHeader))] 
        private object dataItem2;
        [ObservableProperty] private string dataItem2ID;
        [ObservableProperty] private string dataItem2Name;
        [ObservableProperty] private string dataItem2Header;
        [ObservableProperty] private string dataItem2Content;
        [ObservableProperty] private string dataItem2Type;

        /// <summary>
        /// McName feeds both SecondaryContent and ShowSecondaryContent, so its change re-announces
        /// both.
        /// </summary>
        [ObservableProperty][NotifyPropertyChangedFor(nameof(ShowSecondaryContent))][NotifyPropertyChangedFor(nameof(SecondaryContent))]
        private string mcName;

        [ObservableProperty][NotifyPropertyChangedFor(nameof(AdditionalTabNote))]
        private bool isNetworkRoutesReport;

        /// <summary>
        /// Changing the report type does not alter either data item; it only raises change
        /// notifications for DataItem1 and DataItem2 so bindings read them again.
        /// </summary>
        [ObservableProperty][NotifyPropertyChangedFor(nameof(DataItem1))][NotifyPropertyChangedFor(nameof(DataItem2))]
        private MultiDataItemReportType multiDataItemTab;

        /// <summary>
        /// Also one of the strings searched by ContainsSearchTerm, and never null.
        /// </summary>
        public string AdditionalTabNote 
        { get { return IsNetworkRoutesReport ? "Network By Routes" : ""; } }

        /// <summary>
        /// Never null, so bindings and the search see an empty string when McName is unset.
        /// </summary>
        public string SecondaryContent { get { return McName ?? ""; } }

        /// <summary>
        /// False when McName is null, empty or whitespace, or equals the application resource
        /// "stringTabTooltipNotByMC"; if that resource is missing or not a string, the comparison
        /// is against null and only the blank check matters. Reads Application.Current, so it needs
        /// a running WPF application.
        /// </summary>
        public bool ShowSecondaryContent { get { return !string.IsNullOrWhiteSpace(McName) && McName != Application.Current.TryFindResource("stringTabTooltipNotByMC") as string; } }


        public string FormattedHeader
        {
            get
            {
                // For example, DataItem1 a Site with Intersectionid "12", DataItem2 null and
                // ShortTabName "Flows" gives "[12] Flows"; with both slots filled or both empty it
                // gives "[…] Flows".
                return (_bothDataItemsPopulated || _bothDataItemsAreNull) ? $"[…] {ShortTabName}" : $"[{DataItem1ID}] {ShortTabName}";
            }
        }


        /// <summary>
        /// Evaluated on each FormattedHeader read, so they always reflect the current slots.
        /// </summary>
        private bool _bothDataItemsPopulated => DataItem1 != null && DataItem2 != null;
        private bool _bothDataItemsAreNull => DataItem1 == null && DataItem2 == null;

        /// <summary>
        /// Called by the generated setter only when the new value differs from the old one.
        /// </summary>
        partial void OnFullTabNameChanged(string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // Splits only at the first " - ": "North - Site A" gives SecondaryTabName "North"
                // and FullTabName "Site A". Assigning FullTabName below re-enters this handler
                // with the trimmed remainder, so "A - B - C" is split again and ends as
                // SecondaryTabName "B" and FullTabName "C". A value without the separator is kept
                // and leaves SecondaryTabName unchanged.
                string[] parts = value.Split(" - ", 2);
                if (parts.Length > 1)
                {
                    SecondaryTabName = parts[0].Trim();
                    FullTabName = parts[1].Trim();
                }
            }
            else
            {
                // A null value becomes an empty string; that assignment re-enters this handler
                // once with "", which sets the same values and stops because nothing changes any
                // more.
                SecondaryTabName = string.Empty;
                FullTabName = string.Empty;
            }
        }

        /// <summary>
        /// Each derived string is assigned through its property, so each raises its own change
        /// notification; setting DataItem1ID also re-announces FormattedHeader.
        /// </summary>
        partial void OnDataItem1Changed(object value)
        {
            SetDataItemValues(value, out string dataItem1ID, out string dataItem1Name, out string dataItem1Header, out string dataItem1Content, out string dataItem1Type);
            DataItem1ID = dataItem1ID;
            DataItem1Name = dataItem1Name;
            DataItem1Header = dataItem1Header;
            DataItem1Content = dataItem1Content;
            DataItem1Type = dataItem1Type;
        }

        partial void OnDataItem2Changed(object value)
        {
            SetDataItemValues(value, out string dataItem2ID, out string dataItem2Name, out string dataItem2Header, out string dataItem2Content, out string dataItem2Type);
            DataItem2ID = dataItem2ID;
            DataItem2Name = dataItem2Name;
            DataItem2Header = dataItem2Header;
            DataItem2Content = dataItem2Content;
            DataItem2Type = dataItem2Type;
        }

        /// <summary>
        /// Maps a data object onto five display strings by its runtime type. A null value matches
        /// no type pattern and falls to the default case, so clearing a slot sets its name to
        /// "Unknown" and its header to "Unknown ID" rather than blanks. The Site, NetworkSite,
        /// NetworkCCG and Route cases put a second line after "\r\n"; the nested Site or Network
        /// objects they read must be non-null.
        /// </summary>
        private void SetDataItemValues(object value, out string id, out string name, out string header, out string content, out string type)
        {
            switch (value)
            {
                case Site site:
                    id = site.Intersectionid;
                    name = site.Name;
                    header = $"Site ID: {id}";
                    content = $"{name}\r\nSingle Site";
                    type = site.Sitetype.ToString();
                    break;
                case NetworkSite networkSite:
                    id = networkSite.Site.Intersectionid;
                    name = networkSite.Site.Name;
                    header = $"Site ID: {id}";
                    content = $"{name}\r\nBelongs to Network: {networkSite.Network.NetworkID}";
                    type = networkSite.Site.Sitetype.ToString();
                    break;
                case SiteVolumeBin siteVolumeBin:
                    id = siteVolumeBin.ID;
                    name = siteVolumeBin.Name;
                    header = $"Site Volume Bin ID: {id}";
                    content = name ?? "";
                    type = siteVolumeBin.BinType.ToString();
                    break;
                case AssignVolumeBin assignVolumeBin:
                    id = assignVolumeBin.ID;
                    name = assignVolumeBin.Name;
                    header = $"Assign Volume Bin ID: {id}";
                    content = name ?? "";
                    type = assignVolumeBin.BinType.ToString();
                    break;
                // With an empty ID, a lone AssignZoneODSelection in the first slot makes
                // FormattedHeader show "[]" before the short name.
                case AssignZoneODSelection assignZoneODSelection:
                    id = "";
                    name = assignZoneODSelection.Name;
                    header = "";
                    content = $"OD Preset: {name}";
                    type = "";
                    break;
                case Network network:
                    id = network.NetworkID;
                    name = network.Name;
                    header = $"Network ID: {id}";
                    content = name ?? "";
                    type = network.NetworkType.ToString();
                    break;
                case AssignScheme assignScheme:
                    id = assignScheme.ID;
                    name = assignScheme.Name;
                    header = $"Assign Scheme ID: {id}";
                    content = name ?? "";
                    type = "";
                    break;
                case NetworkCCG networkCCG:
                    id = networkCCG.NetworkCCGID;
                    name = networkCCG.Name;
                    header = $"Network CCG ID: {id}";
                    content = $"{name}\r\nBelongs to Network: {networkCCG.Network.NetworkID}";
                    type = networkCCG.Network.NetworkType.ToString();
                    break;
                case Route route:
                    id = route.RouteID;
                    name = route.Name;
                    header = $"Route ID: {id}";
                    content = $"{name}\r\nBelongs to Network: {route.Network.NetworkID}";
                    type = route.RouteType.ToString();
                    break;
                case Project project:
                    // The ellipsis ID makes a lone Project show "[…]" in FormattedHeader, the same
                    // marker used when both or no slots are filled.
                    id = "…";
                    name = project.Name;
                    header = $"Project: {name}";
                    content = "";
                    type = "";
                    break;
                default:
                    id = "";
                    name = "Unknown";
                    header = "Unknown ID";
                    content = "";
                    type = "";
                    break;
            }
        }


        /// <summary>
        /// True if any of these thirteen strings contains searchText, compared ordinally and
        /// ignoring case; ShortTabName and SecondaryTabName are not searched. An empty searchText
        /// matches any non-null string, and AdditionalTabNote is never null, so it always returns
        /// true. A null searchText makes IndexOf throw ArgumentNullException at the first non-null
        /// candidate.
        /// </summary>
        public bool ContainsSearchTerm(string searchText)
        {
            return new[] { DataItem1ID, DataItem1Name, DataItem1Header, DataItem1Content, DataItem1Type,
                           DataItem2ID, DataItem2Name, DataItem2Header, DataItem2Content, DataItem2Type,
                           FullTabName, AdditionalTabNote, SecondaryContent }.
                Any(item => CheckStringContains(item, searchText));
        }

        /// <summary>
        /// Null candidates count as no match instead of reaching IndexOf.
        /// </summary>
        private bool CheckStringContains(string text, string search)
        {
            return text != null && text.IndexOf(search, System.StringComparison.OrdinalIgnoreCase) >= 0;
        }

    }
}
