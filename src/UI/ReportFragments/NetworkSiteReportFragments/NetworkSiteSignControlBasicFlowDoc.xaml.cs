/*
 * Builds a report fragment as a WPF flow document that tabulates basic sign-control data for each
 * approach leg of a network site, with optional description rows and footnotes.
 * CreateDocumentContent rebuilds the whole table from the site's output set and is run again when
 * the report template fragment changes or the leg-order setting changes. The leg-order
 * subscription is tied to the Network property, so it is attached only while a network is set.
 * Footnote references found while the rows are built are collected in one sorted dictionary and
 * written out as footnote rows at the end.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Reports;
using AlroVex.SI.UI.UserSettings;

#endregion

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteSignControlBasicFlowDoc.xaml
    /// </summary>
    public partial class NetworkSiteSignControlBasicFlowDoc
    {
        #region Private fields

        /// <summary>
        /// Text shown in place of a value whose flag marks it as not available; the constructor
        /// sets it to "NA".
        /// </summary>
        private string _valueNAString;

        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        public NetworkSiteSignControlBasicFlowDoc()
        {
            this._valueNAString = "NA";

            InitializeComponent();
        }

        #endregion

        #region Event handlers

        #region NetworkPropertyChanged

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // The handler is detached from the static event before it may be attached again, so
            // switching networks never leaves two subscriptions that would rebuild the document
            // twice per change.
            if (args.OldValue != null)
            {
                UserSettingsManager.Options_LegOrder_Changed -= UserSettingsManager_Show_Road_Names_Changed;
            }

            // With no new network the handler stays detached, so a leg-order change no longer
            // rebuilds this fragment or keeps it referenced through the static event.
            if (args.NewValue == null)
            {
                return;
            }

            UserSettingsManager.Options_LegOrder_Changed += UserSettingsManager_Show_Road_Names_Changed;
        }

        #endregion

        #region UserReportTemplateReportFragmentPropertyChanged

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // A template change rebuilds the content only once a network is set.
            if (this.Network == null)
            {
                return;
            }

            CreateDocumentContent();
        }

        #endregion

        #region UserSettingsManager_Show_Road_Names_Changed

        /// <summary>
        /// The rows are ordered by the leg-order setting, so a change to it rebuilds the whole
        /// table.
        /// </summary>
        void UserSettingsManager_Show_Road_Names_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region UserSettingsManager_StandardReportFragmentSettingsChanged

        void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region SiteOutputOptionPropertyChanged

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // Only the sign row background and paragraph style are restyled here; the table
            // content is left as it is.
            this.trSign.Background = GetSiteOutputOptionBrush();
            this.paraSign.Style = GetSiteOutputOptionParaStyle();
        }

        #endregion

        #endregion

        #region Private methods

        #region CreateDocumentContent

        protected override void CreateDocumentContent()
        {
            var site = this.NetworkSite.Site;
            var siteOutputset = this.NetworkSite.SiteOutputset;
            var networkOutput = this.NetworkSite.Network.NetworkOutput;

            // With no site output set or network output the method returns before clearing
            // anything, so rows from an earlier build stay in place.
            if (siteOutputset == null || networkOutput == null)
            {
                return;
            }

            this.TryFindResource("reportValueNAText");

            // Collects footnote number and text pairs for the whole table; as string keys they
            // sort by text, so keys "5", "6" and "10" come out as "10", "5", "6".
            var footnotes = new SortedDictionary<string, string>();

            // Clearing first lets repeated rebuilds replace the rows instead of appending to them.
            this.tablerowgroupSignControlBasicPara.Rows.Clear();

            this.runApprDistUnit.Text = site.GetNumericDataItemsUnitsString("numericdataitem_approach_travel_distance_veh");


            // Legs come in the order, starting leg and pairing chosen in the interface options,
            // and one-way exit legs are left out; each remaining leg adds two rows, a header row
            // and a data row.
            foreach (var leg in siteOutputset.SortedOutput_Legs_User_Settings(UserSettingsManager.Options_Interface.LegOrderInReports, UserSettingsManager.Options_Interface.StartingLegInReports, UserSettingsManager.Options_Interface.PairLegsTogetherInReports).Where(l => !l.Leg.IsOneWayExit))
            {
                if (leg == null)
                {
                    continue;
                }

                var row = new TableRow
                {
                    Background = this.TryFindResource("outputReportBrushTableRowAlternBackground") as Brush
                };

                var orientationText = this.TryFindResource("enumLegOrientation_" + leg.Orientation.ToString()) as string;

                var orientationPara = new Paragraph(new Run(string.Format("{0}: {1}", orientationText, leg.Leg.Name)))
                {
                    Padding = new Thickness(0, 2, 0, 2)
                };

                // The header cell spans every column so the orientation and leg name sit on their
                // own line above the leg's data.
                var orientationcell = new TableCell(orientationPara)
                {
                    ColumnSpan = this.tableSignControlBasicPara.Columns.Count
                };
                row.Cells.Add(orientationcell);

                this.tablerowgroupSignControlBasicPara.Rows.Add(row);

                row = new TableRow();

                // Control_type

                if (leg.Leg.Approach_control == 2 && site.Hcm)
                {
                    // Approach control 2 on an HCM site uses the resource with the "_HCM" suffix,
                    // for example "dialogtextIntersectionApproachCtrl_2_HCM".
                    row.Cells.Add(
                        createValueCell(
                            this.TryFindResource("dialogtextIntersectionApproachCtrl_" + leg.Leg.Approach_control +
                                                 "_HCM") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }
                else
                {
                    // Any other nonzero control code picks its own resource, so code 3 reads
                    // "dialogtextIntersectionApproachCtrl_3"; code 0 gives an empty cell.
                    row.Cells.Add(
                        createValueCell(
                            leg.Leg.Approach_control != 0
                                ? this.TryFindResource("dialogtextIntersectionApproachCtrl_" + leg.Leg.Approach_control) as string
                                : "", TextAlignment.Left, enumSITableCellSuperscript.Superscript));
                }

                // Geometry code 0 gives an empty cell, as for the control type.
                row.Cells.Add(
                    createValueCell(
                        leg.Leg.LegGeometry != 0
                            ? this.TryFindResource("dialogtextIntersectionLegGeometry_" + leg.Leg.LegGeometry) as string
                            : "",
                        TextAlignment.Left,
                        enumSITableCellSuperscript.Superscript));
                row.Cells.Add(createNumericValueCell(leg.Leg.Approach_distance,
                    "numericdataitem_approach_travel_distance_veh"));

                // Flag 0 shows the value to three decimals with a blank superscript, so 0.25 reads
                // "0.250"; flags 1 and 2 show the NA text with footnote 5 or 6; any other flag
                // value adds no cell for this column.
                if (leg.Prop_queued_upstr_signal_flag == 0)
                {
                    row.Cells.Add(createRightSuperscriptCell(
                        "  ",
                        leg.Prop_queued_upstr_signal.ToString("F3"),
                        TextAlignment.Right));
                }
                else if (leg.Prop_queued_upstr_signal_flag == 1)
                {
                    row.Cells.Add(createRightSuperscriptCell("5", this._valueNAString, TextAlignment.Right));

                    addFootnote(footnotes, "5");
                }
                else if (leg.Prop_queued_upstr_signal_flag == 2)
                {
                    row.Cells.Add(createRightSuperscriptCell("6", this._valueNAString, TextAlignment.Right));

                    addFootnote(footnotes, "6");
                }

                // A flag of zero or less shows the value to one decimal with no footnote, so 3.14
                // reads "3.1"; a positive flag is itself used as the superscript and footnote key,
                // while the value is still shown.
                if (leg.Extra_bunching_flag <= 0)
                {
                    row.Cells.Add(createRightSuperscriptCell(
                        "  ",
                        leg.Extra_bunching.ToString("F1"),
                        TextAlignment.Right));
                }
                else
                {
                    row.Cells.Add(createRightSuperscriptCell(
                        leg.Extra_bunching_flag.ToString(),
                        leg.Extra_bunching.ToString("F1"),
                        TextAlignment.Right));

                    addFootnote(footnotes, leg.Extra_bunching_flag.ToString());
                }

                this.tablerowgroupSignControlBasicPara.Rows.Add(row);
            }

            // Padding is applied once after every row has been added, so it covers the header and
            // data rows alike.
            applyRowLeftRightPadding(this.tablerowgroupSignControlBasicPara);

            bool footnotesVisible;

            // A user report template fragment decides footnote visibility when present; a value
            // other than true hides them, and otherwise the standard settings for report 116,
            // fragment 11601 are used.
            if (this.UserRepTemplateReportFragment != null)
            {
                footnotesVisible = this.UserRepTemplateReportFragment.FootnotesVisible == true;
            }
            else
            {
                footnotesVisible = UserSettingsManager.StandardReportSettings
                    .FirstOrDefault(s => s.ReportID == 116)
                    .StandardReportFragmentSettings
                    .FirstOrDefault(s => s.ReportFragmentID == 11601)
                    .FootnotesVisible;
            }

            // When footnotes are hidden both the description rows and the footnote rows are
            // cleared, so neither section shows old content.
            if (!footnotesVisible)
            {
                this.rowgroupSignControlDescrip.Rows.Clear();
                this.tablerowgroupFootNote0.Rows.Clear();

                return;
            }

            generateReportDescription();

            this.tablerowgroupFootNote0.Rows.Clear();

            // Footnote rows follow the dictionary's sorted key order, one row per distinct key.
            foreach (var footnote in footnotes)
            {
                var row = new TableRow();

                row.Cells.Add(createFootNoteNumCell(footnote.Key));

                var para = new Paragraph(new Run(footnote.Value)) { TextAlignment = TextAlignment.Left };

                row.Cells.Add(new TableCell(para));

                this.tablerowgroupFootNote0.Rows.Add(row);
            }
        }

        #endregion

        #region Footnote handling

        /// <summary>
        /// Adds footnote in sorted dictionary.
        /// </summary>
        /// <param name="fnDict">Sorted dictionary of footnotes.</param>
        /// <param name="key">Key value/footnote reference.</param>
        private void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            // A key already present is ignored, so a footnote that several legs use is listed once
            // with the text found first.
            if (fnDict.ContainsKey(key)) return;

            // Footnote 13 takes its text from a resource keyed also by the site's roundabout
            // capacity model, so with model 2 the key becomes
            // "reportRoundaboutAnalysisFootnote_132".
            if (key.Equals("13"))
            {
                fnDict.Add(key, TryFindResource("reportRoundaboutAnalysisFootnote_" + key + this.NetworkSite.Site.ModelSetting.Rou_capacity_model) as string);

                return;
            }

            fnDict.Add(key, TryFindResource("reportRoundaboutAnalysisFootnote_" + key) as string);
        }
        #endregion

        #region createNumericValueCell

        private TableCell createNumericValueCell(object data, string dataItemName)
        {
            return createValueCell(numericDataToString(data, dataItemName), TextAlignment.Right,
                enumSITableCellSuperscript.Superscript);
        }

        #endregion

        private string numericDataToString(object data, string dataItemName)
        {
            // The number is formatted for the data item using the site's base model id and control
            // type, in the medium-distance short-caption mode.
            return SIResourceManager.GetFormattedNumericDataItemString(data, dataItemName, this.NetworkSite.Site.Model.Base_model_id, NetworkSite.Site.Sitecontroltype,
                enumSIDataItemFormattingModes.MediumDistNumbersShortCaption);
        }

        #region generateReportDescription

        private void generateReportDescription()
        {
            // The description group is cleared before the capacity model and gap acceptance rows
            // are added, so each rebuild shows exactly those two entries.
            this.rowgroupSignControlDescrip.Rows.Clear();

            ReportCommon.AddRowTWSCCapacityModel(this.NetworkSite.Site, this.rowgroupSignControlDescrip);
            ReportCommon.AddRowGapAcceptanceCapacity(this.NetworkSite.Site, this.rowgroupSignControlDescrip);
        }

        #endregion

        #endregion
    }
}
