/*
 * Builds what a standard report tab shows about itself. The icon comes from the report number and
 * option, or from the diagnostic status of the site, network or assignment scheme the report
 * covers. The short and full tab titles are assembled from resource strings keyed by report number
 * and option. The covered item's name and a type label are looked up by StandardReportOption. A
 * paragraph stating how signal offsets were set is inserted into the report document. All methods
 * read the tab's ReportID, ReportOption and StandardReportOption together with the Site, Network,
 * Route, NetworkSite and AssignScheme it refers to.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

using CommunityToolkit.Mvvm.Input;

using AlroVex.SI.Data;

using AlroVex;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.TabItems
{
    /// <summary>
    /// Interaction logic for StandardReportTabItem.xaml.
    /// </summary>
    public partial class StandardReportTabItem : ProjectBasedTabItem
    {
        /// <summary>
        /// Report 102 takes a fixed icon chosen by its option, while reports 125, 215 and 415 take
        /// a diagnostic status that is turned into a coloured icon below. Any other report returns
        /// at once and leaves the current icon in place.
        /// </summary>
        private void UpdateTabIcon()
        {
            string imagePath = "";

            enumSIDiagnosticStatus? status = null;

            switch (ReportID)
            {
                case 102:
                    switch (ReportOption)
                    {
                        case 10201:
                        case 10202:
                        case 10204:
                        case 10205:
                            imagePath = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE DISPLAYS_Dem and Arrival Flows 16.svg";
                            break;

                        case 10203:
                            imagePath = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/Site Ribbon/SITE_Input Volumes 16.svg";
                            break;
                    }

                    break;

                case 125:
                    // Site-type reports use the site's own status, and all other reports use the
                    // status of the network site.
                    status = StandardReportOption == StandardReportType.Site ? Site.DiagnosticStatus : NetworkSite.DiagnosticStatus;
                    break;

                case 215:
                    status = Network.DiagnosticStatus;
                    break;

                case 415:
                    // When no assignment scheme is set, the network's status is used instead.
                    status = AssignScheme == null ? Network.DiagnosticStatus : AssignScheme.DiagnosticStatus;
                    break;

                default:
                    return;
            }

            // Calculate status:

            if (status != null)
            {
                // Information maps to blue, Advice and Warning share orange, Error maps to red,
                // and any other value falls through to green.
                switch (status.Value)
                {
                    case enumSIDiagnosticStatus.Information:
                        imagePath = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/COMMON/COMMON_Diagnostics Blue 16.svg";
                        break;

                    case enumSIDiagnosticStatus.Advice:
                    case enumSIDiagnosticStatus.Warning:
                        imagePath = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/COMMON/COMMON_Diagnostics Orange 16.svg";
                        break;

                    case enumSIDiagnosticStatus.Error:
                        imagePath = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/COMMON/COMMON_Diagnostics Red 16.svg";
                        break;

                    default:
                        imagePath = "pack://application:,,,/AlroVex.GUIResources;component/Vectors/COMMON/COMMON_Diagnostics Green 16.svg";
                        break;
                }
            }

            // Set tab icon to SVG and convert to ImageSource

            ImageSource tabIcon = SvgHelper.LoadSvgImage(imagePath);
            // The icon is stored on the tab first and then read back through GetIcon for the
            // header view model, so the header shows the same image the tab holds. Header must be
            // a TabHeaderViewModel here.
            SetIcon(this, tabIcon);
            (Header as TabHeaderViewModel).Icon = GetIcon(this);
        }

        /// <summary>
        /// Reports 403 and 404 append a suffix to the names already on the tab. The listed groups
        /// replace both names outright, and every other report keeps its names unchanged.
        /// </summary>
        private void UpdateTabName()
        {
            // Update abbreviation string

            switch (ReportID)
            {
                case 403:
                case 404:
                    // Each report has its own assign option: 403 uses 40301 and 404 uses 40401.
                    // For example, report 403 with option 40301 appends "-Asgn" and "-Assign",
                    // while 403 with 40302 appends "-Fxd" and "-Fixed".
                    if (ReportOption == (ReportID == 403 ? 40301 : 40401))
                    {
                        TabName += "-" + "Asgn";
                        FullTabName += "-" + "Assign";
                    }
                    else
                    {
                        TabName += "-" + "Fxd";
                        FullTabName += "-" + "Fixed";
                    }
                    break;

                case 102:
                case 129:
                case 207:
                case 208:
                case 307:
                case 308:
                    // Both names come only from option-keyed resources. For example, option 10203
                    // looks up "reportStandardFragmentNameShort_10203" and
                    // "reportStandardFragmentName_10203".
                    TabName = TryFindResource("reportStandardFragmentNameShort_" + ReportOption) as string;
                    FullTabName = TryFindResource("reportStandardFragmentName_" + ReportOption) as string;
                    break;

                case 105:
                case 106:
                case 130:
                case 203:
                case 204:
                case 213:
                case 216:
                case 304:
                case 305:
                case 309:
                case 407:
                case 408:
                case 409:
                case 411:
                case 412:
                    // The short name joins the report title and the option fragment with a bare
                    // hyphen, and the full name uses a spaced one, as in "title-frag" versus
                    // "title - fragment". A missing resource gives null, which string.Format
                    // writes as empty text.
                    string NSh = "{0}-{1}";
                    TabName = string.Format(NSh, TryFindResource("reportStandardTabHeaderTitle_" + ReportID) as string,
                        TryFindResource("reportStandardFragmentNameShort_" + ReportOption) as string);

                    string NS = "{0} - {1}";
                    FullTabName = string.Format(NS, TryFindResource("reportStandardTabHeaderFullTitle_" + ReportID) as string,
                        TryFindResource("reportStandardFragmentName_" + ReportOption) as string);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the name of the item the report covers: 1 is the site, 2 and 4 the network, 3
        /// the route, 5 the site behind the network site, and 7 and 9 the assignment scheme. Any
        /// other option gives an empty string.
        /// </summary>
        private string GetName()
        {
            var name = "";

            switch (StandardReportOption)
            {
                case 1:
                    name = Site.Name;
                    break;

                case 2:
                    name = Network.Name;
                    break;

                case 3:
                    name = Route.Name;
                    break;

                case 4:
                    name = Network.Name;
                    break;

                case 5:
                    name = NetworkSite.Site.Name;
                    break;

                case 7:
                case 9:
                    name = AssignScheme.Name;
                    break;

                default:
                    break;
            }

            return name;
        }

        /// <summary>
        /// Maps the same option values as GetName to application-level resource labels. Option 5 is
        /// labelled as a network even though GetName reports its site's name.
        /// </summary>
        private string GetTabType()
        {
            var retVal = "";

            switch (StandardReportOption)
            {
                case 1:
                    retVal = Application.Current.TryFindResource("tabTypeSite") as string;
                    break;

                case 2:
                    retVal = Application.Current.TryFindResource("tabTypeNetwork") as string;
                    break;

                case 3:
                    retVal = Application.Current.TryFindResource("tabTypeRoute") as string;
                    break;

                case 4:
                    retVal = Application.Current.TryFindResource("tabTypeNetworkRoute") as string;
                    break;

                case 5:
                    retVal = Application.Current.TryFindResource("tabTypeNetwork") as string;
                    break;

                case 7:
                case 9:
                    retVal = Application.Current.TryFindResource("tabTypeAssign") as string;
                    break;

                default:
                    retVal = "";
                    break;
            }

            return retVal;
        }

        private void InsertOffsetParagraph(SI.Data.Network network)
        {
            var paragraph = new Paragraph();

            paragraph.Style = TryFindResource("outputReportStyleParagraphSite_Title_Type") as Style;
            // A zero margin is set after the style, so it overrides any margin the style gives.
            paragraph.Margin = new Thickness(0);

            var run = new Run();

            // An offset option of 1 selects the user wording, and any other value selects the
            // program wording.
            run.Text = string.Format(TryFindResource("reportTimeDistanceOffsetOption") as string, network.SignalOffsetOption == 1 ? 
                TryFindResource("reportTimeDistanceOffsetOptionUser") as string :
                TryFindResource("reportTimeDistanceOffsetOptionProgram") as string);

            paragraph.Inlines.Add(run);

            // The paragraph goes before the current last block, so that block stays at the end of
            // the document.
            document.Blocks.InsertBefore(document.Blocks.LastBlock, paragraph);
        }
    }
}
