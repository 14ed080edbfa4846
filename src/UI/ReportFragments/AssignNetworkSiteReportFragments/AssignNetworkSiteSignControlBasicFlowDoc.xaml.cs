/*
 * Builds a flow-document report fragment that shows, for each approach leg of a network site, its
 * approach control, leg geometry, approach distance, proportion queued from an upstream signal and
 * extra bunching. CreateDocumentContent rebuilds all rows from the assign scheme's site output. It
 * runs again when the user report template fragment changes or when the leg order option event
 * fires, and a change of site output option only restyles the header row. Footnote numbers raised
 * by flagged values are collected while the rows are built. They are rendered afterwards, together
 * with a capacity model description, only when footnotes are visible.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteSignControlBasicFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteSignControlBasicFlowDoc
    {
        #region Public methods

        public AssignNetworkSiteSignControlBasicFlowDoc()
        {
            // The readonly field can only be set here; its text replaces the numeric value in
            // cells whose value carries a footnote flag.
            _valueNAString = "NA";
            InitializeComponent();
        }

        #endregion // Public methods

        #region Protected methods

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
            // The handler is removed from the old scheme and added for the new one, so swapping
            // schemes never leaves two subscriptions that would rebuild the content twice per
            // event.
            if (args.OldValue != null)
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            if (args.NewValue != null)
                UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, System.EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);
            // The header row background and paragraph style follow the current site output option.
            trSign.Background = GetSiteOutputOptionBrush();
            paraSign.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion // Protected methods

        #region Create Document Content

        readonly string _valueNAString;

        protected override void CreateDocumentContent()
        {
            // These early returns happen before any rows are cleared, so the previous content
            // stays on screen.
            if (AssignScheme == null)
                return;

            Site site = NetworkSite.Site;
            Outputset siteOutput = SiteOutput;
            NetworkOutput networkOutput = AssignScheme.NetworkOutput;
            if (siteOutput == null || networkOutput == null)
                return;

            TryFindResource("reportValueNAText");

            // Keys are footnote numbers as text, so they sort as strings, for example "13" before
            // "5".
            SortedDictionary<string, string> footnoteDictionary = new SortedDictionary<string, string>();

            //Construct Sign and Control content
            tablerowgroupSignControlBasicPara.Rows.Clear();
            // The distance column heading shows the unit the site uses for approach travel
            // distance.
            runApprDistUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");

            // Legs are ordered by the user's report settings, and one-way exit legs are dropped
            // because they have no approach to report.
            var legs = siteOutput.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => !l.Leg.IsOneWayExit);
            foreach (Output_leg leg in legs)
            {
                if (leg == null)
                    continue;

                //Row of leg description
                TableRow tr = new TableRow();
                tr.Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush;
                Paragraph paraTemp = new Paragraph(new Run(string.Format("{0}: {1}", TryFindResource("enumLegOrientation_" + leg.Orientation), leg.Leg.Name)))
                {
                    Padding = new Thickness(0, 2, 0, 2)
                };
                // The leg header spans every column of the table, for example "Orientation: Name"
                // across the full width.
                TableCell tc = new TableCell(paraTemp) { ColumnSpan = tableSignControlBasicPara.Columns.Count };
                tr.Cells.Add(tc);
                tablerowgroupSignControlBasicPara.Rows.Add(tr);

                tr = new TableRow();
                string strAppCtrl;
                // Control code 2 on an HCM site uses the "_HCM" resource variant, and code 0 gives
                // an empty cell; code 3, for instance, looks up
                // "dialogtextIntersectionApproachCtrl_3".
                if (leg.Leg.Approach_control == 2 && site.Hcm)
                    strAppCtrl = TryFindResource("dialogtextIntersectionApproachCtrl_" + leg.Leg.Approach_control + "_HCM") as string;
                else
                    strAppCtrl = leg.Leg.Approach_control != 0 ? TryFindResource("dialogtextIntersectionApproachCtrl_" + leg.Leg.Approach_control) as string : "";
                tr.Cells.Add(createValueCell(strAppCtrl, TextAlignment.Left));

                tr.Cells.Add(createValueCell(leg.Leg.LegGeometry != 0 ? TryFindResource("dialogtextIntersectionLegGeometry_" + leg.Leg.LegGeometry) as string : "", TextAlignment.Left));
                tr.Cells.Add(createNumericValueCell(leg.Leg.Approach_distance, "numericdataitem_approach_travel_distance_veh"));

                // Flag 0 shows the value to three decimals with a blank superscript pad; flags 1
                // and 2 show the NA text with footnote 5 or 6. Any other flag adds no cell for
                // this column.
                if (leg.Prop_queued_upstr_signal_flag == 0)
                    tr.Cells.Add(createRightSuperscriptCell("  ", leg.Prop_queued_upstr_signal.ToString("F3"), TextAlignment.Right));
                else if (leg.Prop_queued_upstr_signal_flag == 1)
                {
                    tr.Cells.Add(createRightSuperscriptCell("5", _valueNAString, TextAlignment.Right));
                    addFootnote(footnoteDictionary, "5");
                }
                else if (leg.Prop_queued_upstr_signal_flag == 2)
                {
                    tr.Cells.Add(createRightSuperscriptCell("6", _valueNAString, TextAlignment.Right));
                    addFootnote(footnoteDictionary, "6");
                }

                // The bunching flag itself is the footnote number, so a flag of 3 shows
                // superscript "3" and registers footnote "3".
                tr.Cells.Add(createRightSuperscriptCell((leg.Extra_bunching_flag > 0) ? leg.Extra_bunching_flag.ToString() : "  ", leg.Extra_bunching.ToString("F1"), TextAlignment.Right));
                if (leg.Extra_bunching_flag > 0)
                    addFootnote(footnoteDictionary, leg.Extra_bunching_flag.ToString());

                tablerowgroupSignControlBasicPara.Rows.Add(tr);
            }

            // Padding is applied once, after every leg row has been added.
            applyRowLeftRightPadding(tablerowgroupSignControlBasicPara);

            bool footnotesVisible;
            // A user report template's footnote setting takes precedence over the standard
            // settings for report 116, fragment 11601.
            if (UserRepTemplateReportFragment != null)
                footnotesVisible = UserRepTemplateReportFragment.FootnotesVisible.Value;
            else
                footnotesVisible = UserSettingsManager.StandardReportSettings.FirstOrDefault(s => s.ReportID == 116).StandardReportFragmentSettings.FirstOrDefault(s => s.ReportFragmentID == 11601).FootnotesVisible;

            if (footnotesVisible)
            {
                generateReportDescription();

                // Footnote rows are cleared before refilling so repeated rebuilds don't stack
                // duplicates.
                tablerowgroupFootNote0.Rows.Clear();
                foreach (KeyValuePair<string, string> item in footnoteDictionary)
                {
                    TableRow tr = new TableRow();
                    tr.Cells.Add(createFootNoteNumCell(item.Key));
                    Paragraph p = new Paragraph(new Run(item.Value)) { TextAlignment = TextAlignment.Left };
                    tr.Cells.Add(new TableCell(p));
                    tablerowgroupFootNote0.Rows.Add(tr);
                }
            }
            else
            {
                // Hiding footnotes empties both the description and footnote row groups.
                rowgroupSignControlDescrip.Rows.Clear();
                tablerowgroupFootNote0.Rows.Clear();
            }
        }

        /// <summary>
        /// The first registration of a key wins, so a footnote raised by several legs is listed
        /// once. Key "13" appends the roundabout capacity model to the resource name, so model 1
        /// gives "reportRoundaboutAnalysisFootnote_131", while "5" gives
        /// "reportRoundaboutAnalysisFootnote_5". A missing resource stores null as the text.
        /// </summary>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (fnDict.ContainsKey(key))
                return;
            if (key.Equals("13"))
                fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, NetworkSite.Site.ModelSetting.Rou_capacity_model)) as string);
            else
                fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
        }

        private TableCell createNumericValueCell(object data, string dataItemName)
        {
            return createValueCell(numericDataToString(data, dataItemName), TextAlignment.Right);
        }

        private string numericDataToString(object data, string dataItemName)
        {
            // The text depends on the site's base model id and control type, as well as the data
            // item's own format in report mode.
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, NetworkSite.Site.Model.Base_model_id, NetworkSite.Site.Sitecontroltype, enumSIDataItemFormattingModes.Report);
        }

        private void generateReportDescription()
        {
            // Clearing first keeps the two capacity description rows from repeating on each
            // rebuild.
            rowgroupSignControlDescrip.Rows.Clear();
            ReportCommon.AddRowTWSCCapacityModel(NetworkSite.Site, rowgroupSignControlDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(NetworkSite.Site, rowgroupSignControlDescrip);
        }

        #endregion // Create Document Content

    }
}
