/*
 * Builds a flow-document table of basic sign-control values for each leg of the current site's
 * output, plus a footnote table and a capacity-model description. CreateDocumentContent does all
 * the building: it clears the row groups, walks the legs in the user's report order and writes a
 * title row and a value row for each leg. As flagged values are written it collects footnote keys
 * into fnDict0, and it emits footnotes and the description only after every leg row exists, so the
 * footnote list covers the whole table. A rebuild runs when the user-template fragment settings
 * change, or when the leg-order option event fires; SitePropertyChanged subscribes to that event
 * while a site is set.
 */
using Serilog;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Reports;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Interaction logic for SiteSignControlBasicFlowDoc.xaml
    /// </summary>
    public partial class SiteSignControlBasicFlowDoc : BaseSiteOutputFlowDocument
    {
        /// <summary>
        /// Text shown in place of a value whose flag marks it as not available; it is paired with a
        /// footnote superscript.
        /// </summary>
        string _valueNAString;

        /// <summary>
        /// Initializes a class instance
        /// </summary>
        public SiteSignControlBasicFlowDoc()
        {
            _valueNAString = "NA";
            InitializeComponent();
        }

        /// <summary>
        /// Maps footnote number to footnote text. It is recreated on each build, filled while rows
        /// are written and read when the footnote table is built. Keys compare as strings, so "13"
        /// sorts ahead of "5" and "6".
        /// </summary>
        SortedDictionary<string, string> fnDict0;

        /// <summary>
        /// Reacts to property changes in report fragment base properties
        /// </summary>
        /// <param name="args">Details about the event</param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Detaching from the previous site first means switching sites does not attach the
            // same handler twice.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // With no new site there is nothing to rebuild for, so the handler stays detached.
            if (args.NewValue == null)
            {
                return;
            }

            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        /// <summary>
        /// Reacts to a change in the styles and settings for the fragment, but not actual values of output items
        /// </summary>
        /// <param name="args">Details about the event</param>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Style changes can arrive before a site is assigned; building needs Site, so it waits
            // until one exists.
            if (Site == null) return;

            CreateDocumentContent();
        }

        private void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // Both the footnote map and the table rows are reset, so a rebuild triggered by an
            // event replaces the rows rather than appending to them.
            fnDict0 = new SortedDictionary<string, string> { };

            tablerowgroupSignControlBasicPara.Rows.Clear();

            // The unit label is set before the output check, so it follows the site's units even
            // when there are no results yet.
            runApprDistUnit.Text = Site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");

            if (Outputset == null) return;

            // Legs come in the order chosen in the interface options (leg order, starting leg,
            // pairing), and one-way exit legs are left out.
            foreach (var xLeg in Outputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports,
                                                                           UserSettingsManager.Options_Interface.StartingLegInReports,
                                                                           UserSettingsManager.Options_Interface.PairLegsTogetherInReports)
                                                                           .Where(l => !l.Leg.IsOneWayExit))
            {
                if (xLeg == null) continue;

                // Title row for the leg. TryFindResource returns null when the brush key is
                // missing, which leaves the default background.
                var tablerow = new TableRow
                {
                    Background = TryFindResource("outputReportBrushTableRowAlternBackground") as System.Windows.Media.Brush
                };
                // The label is the orientation's resource text, a colon and the leg name. Spanning
                // every column keeps it as a heading across the value columns.
                var cell = new TableCell(new Paragraph(new Run(TryFindResource("enumLegOrientation_" + xLeg.Orientation) + ": " + xLeg.Leg.Name)) { Padding = new Thickness(0, 2, 0, 2) })
                {
                    ColumnSpan = tableSignControlBasicPara.Columns.Count
                };
                tablerow.Cells.Add(cell);
                tablerowgroupSignControlBasicPara.Rows.Add(tablerow);

                tablerow = new TableRow();

                // Control type 2 on an HCM site reads the resource key with an "_HCM" suffix, e.g.
                // "dialogtextIntersectionApproachCtrl_2_HCM". Other values read the key without
                // the suffix, and 0 leaves the cell empty.
                if (xLeg.Leg.Approach_control == 2 && Site.Hcm)
                    tablerow.Cells.Add(createValueCell(xLeg.Leg.Approach_control != 0
                                                        ? TryFindResource("dialogtextIntersectionApproachCtrl_" + xLeg.Leg.Approach_control + "_HCM") as string
                                                        : "",
                                                        TextAlignment.Left,
                                                        enumSITableCellSuperscript.Superscript));
                else
                    tablerow.Cells.Add(createValueCell(xLeg.Leg.Approach_control != 0
                                                        ? TryFindResource("dialogtextIntersectionApproachCtrl_" + xLeg.Leg.Approach_control) as string
                                                        : "",
                                                        TextAlignment.Left,
                                                        enumSITableCellSuperscript.Superscript));

                // Geometry 0 shows an empty cell; any other value picks its text from the resource
                // key ending in that number.
                tablerow.Cells.Add(createValueCell(xLeg.Leg.LegGeometry == 0
                                                   ? ""
                                                   : TryFindResource("dialogtextIntersectionLegGeometry_" + xLeg.Leg.LegGeometry) as string,
                                                   TextAlignment.Left,
                                                   enumSITableCellSuperscript.Superscript));

                tablerow.Cells.Add(createNumericValueCell(xLeg.Leg.Approach_distance, "numericdataitem_approach_travel_distance_veh"));

                // Flag 0 shows the proportion with three decimals and a blank superscript, e.g.
                // 0.25 becomes "0.250". Flags 1 and 2 show the NA text with footnote 5 or 6. Any
                // other flag adds no cell in this column.
                if (xLeg.Prop_queued_upstr_signal_flag == 0)
                    tablerow.Cells.Add(createRightSuperscriptCell("  ",
                                                                   xLeg.Prop_queued_upstr_signal.ToString("F3"),
                                                                   TextAlignment.Right));
                else if (xLeg.Prop_queued_upstr_signal_flag == 1)
                {
                    tablerow.Cells.Add(createRightSuperscriptCell("5",
                                                                   _valueNAString,
                                                                   TextAlignment.Right));

                    addFootnote(fnDict0, "5");
                }
                else if (xLeg.Prop_queued_upstr_signal_flag == 2)
                {
                    tablerow.Cells.Add(createRightSuperscriptCell("6",
                                                                   _valueNAString,
                                                                   TextAlignment.Right));

                    addFootnote(fnDict0, "6");
                }

                // A positive flag doubles as the superscript and the footnote key, e.g. flag 3
                // marks the value and adds footnote 3. The value is shown with one decimal, so
                // 12.34 reads "12.3".
                tablerow.Cells.Add(createRightSuperscriptCell(xLeg.Extra_bunching_flag <= 0 ? "  " : xLeg.Extra_bunching_flag.ToString(),
                                                              xLeg.Extra_bunching.ToString("F1"),
                                                              TextAlignment.Right));

                if (xLeg.Extra_bunching_flag > 0)
                    addFootnote(fnDict0, xLeg.Extra_bunching_flag.ToString());

                tablerowgroupSignControlBasicPara.Rows.Add(tablerow);
            }

            // Padding is applied once all rows exist, so it reaches every row just added.
            applyRowLeftRightPadding(tablerowgroupSignControlBasicPara);

            // A user report template's fragment setting decides when one is present; otherwise the
            // standard settings for report 116, fragment 11601 decide.
            bool footnotesVisible = UserRepTemplateReportFragment != null
                ? UserRepTemplateReportFragment.FootnotesVisible.Value
                : UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 116)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11601)
                    .FootnotesVisible;

            if (footnotesVisible)
            {
                // The description is rebuilt only together with visible footnotes.
                generateReportDescription();
                tablerowgroupFootNote0.Rows.Clear();
                foreach (KeyValuePair<string, string> kvp in fnDict0)
                {

                    TableRow fnrow = new TableRow();
                    // Each footnote becomes a row holding its number cell and its text, in the
                    // map's key order.
                    fnrow.Cells.Add(createFootNoteNumCell(kvp.Key));
                    var fncell = new Paragraph(new Run(kvp.Value))
                    {
                        TextAlignment = TextAlignment.Left
                    };
                    fnrow.Cells.Add(new TableCell(fncell));
                    tablerowgroupFootNote0.Rows.Add(fnrow);
                }
            }
            else
            {
                // With footnotes hidden, both the description rows and the footnote rows are
                // emptied so that rows from an earlier build do not remain.
                rowgroupSignControlDescrip.Rows.Clear();
                tablerowgroupFootNote0.Rows.Clear();
            }
        }

        void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // Repeated keys are ignored, so a footnote used by several legs appears once.
            if (fnDict.ContainsKey(key)) return;

            // Footnote 13 has a text per roundabout capacity model, so the model setting is
            // appended straight after the key in the resource name. All other keys use the key
            // alone, e.g. "reportRoundaboutAnalysisFootnote_5".
            if (key.Equals("13"))
                fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}{1}", key, Site.ModelSetting.Rou_capacity_model)) as string);
            else
                fnDict.Add(key, TryFindResource(string.Format("reportRoundaboutAnalysisFootnote_{0}", key)) as string);
        }

        private void generateReportDescription()
        {
            // Cleared first because this runs on every build with visible footnotes.
            rowgroupSignControlDescrip.Rows.Clear();

            // Fills the description rows from the site's settings through ReportCommon.
            ReportCommon.AddRowTWSCCapacityModel(Site, rowgroupSignControlDescrip);

            ReportCommon.AddRowGapAcceptanceCapacity(Site, rowgroupSignControlDescrip);


        }
    }
}
