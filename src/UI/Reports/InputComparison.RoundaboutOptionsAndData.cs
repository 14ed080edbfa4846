/*
 * Builds two comparison tables in a flow document, one for the roundabout model options and one
 * for each leg's roundabout geometry, set side by side for two sites. Both methods first check
 * that both sites are roundabouts, fill the unit and site-name runs, and then ask
 * CreateRowWithProperties about each property. A row is added to its row group only when that call
 * returns true. Passing null for a site drops that site's value where the option doesn't apply to
 * it. Each table ends by setting its footer run to empty text, or to "No Difference" when no call
 * returned true.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Controls.Ribbon;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : Controls.BaseSite2FlowDocument
    {
        /// <summary>
        /// Fills rowGroupRouOptions with one row per option, each row holding a header cell and
        /// both sites' values. hasdiff records whether any row was added, and it drives the footer
        /// text at the end.
        /// </summary>
        private void populateRoundaboutOptionsTable()
        {
            bool hasdiff = false;
            TableRowGroup trg;
            TableRow tr;
            TableCell tc;

            // This exit comes before Rows.Clear, so a site that is not a roundabout leaves the row
            // group's existing rows untouched and only the footer changes.
            if (!_site1.IsRoundabout || !_site2.IsRoundabout)
            {
                (FindName("runRouOptionsFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            // Rows are cleared before rebuilding, so calling this again does not stack duplicate
            // rows.
            trg = FindName("rowGroupRouOptions") as TableRowGroup;
            trg.Rows.Clear();

            (FindName("runSiteRouOpt1") as Run).Text = _site1.Name;
            (FindName("runSiteRouOpt2") as Run).Text = _site2.Name;

            // Capacity model
            tr = new TableRow();
            // The header text comes from a resource key; if the key is missing, TryFindResource
            // returns null and the cast keeps it null instead of throwing.
            tc = createValueCell(TryFindResource("dialogtextAMSRoundaboutCapacityModel") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            // The same row is passed as both site rows, so both sites' values land in one row
            // after the header cell. The text after the bar in the property string is passed on
            // along with the property name.
            if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr,
                "Rou_capacity_model|dialogtextAMSRoundaboutCapacityMethod"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSRoundaboutCapacityMethod_2x_CheckBox") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            // A site whose capacity model is not 2 contributes null here. For example, with site 1
            // on model 2 and site 2 on model 1, only site 1's Is_hcm6_extended_applied is an
            // object value, and site 2 is passed as null.
            if (CreateRowWithProperties(
                _site1.ModelSetting.Rou_capacity_model == 2 ? _site1.ModelSetting : null,
                _site2.ModelSetting.Rou_capacity_model == 2 ? _site2.ModelSetting : null,
                tr, tr,
                    "Is_hcm6_extended_applied"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSLOSMethodRoundabout") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr
                , "Rou_los_method|enumSIRoundaboutLOSMethods"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }

            // Delay model options
            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextDelayModelExcludeGeometricDelay") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            if (CreateRowWithProperties(_site1.SiteModelParameter, _site2.SiteModelParameter, tr, tr,
                "Is_geometric_delay_excluded"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextDelayModelHCMDelayFormula") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            if (CreateRowWithProperties(_site1.SiteModelParameter, _site2.SiteModelParameter, tr, tr,
                "Is_hcm_delay_formula_applied"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }

            // Origin-destination pattern rows are compared only when both sites use the same
            // capacity model. Model 1 reads the HCM 2010 property and model 2 reads the HCM 2015
            // one. If the models differ, or share any other value, no such row is built.
            if (_site1.ModelSetting.Rou_capacity_model == _site2.ModelSetting.Rou_capacity_model)
            {
                if (_site1.ModelSetting.Rou_capacity_model == 1)
                {
                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextIncludeODPatternEffects") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr,
                        // HCM 2010 only
                        "Rou_hcm_2010_od_pattern_effects_included"))
                    {
                        hasdiff = true;
                        trg.Rows.Add(tr);
                    }
                }
                else if (_site1.ModelSetting.Rou_capacity_model == 2)
                {
                    tr = new TableRow();
                    tc = createValueCell(TryFindResource("dialogtextIncludeODPatternEffects_Hcm2015") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
                    tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                    tr.Cells.Add(tc);

                    if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr,
                        "Rou_hcm_2015_od_pattern_effects_included"))
                    {
                        hasdiff = true;
                        trg.Rows.Add(tr);
                    }
                }
            }

            #region FHWA 2000
            // FHWA 2000 roundabout model
            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSFHWARoundaboutOptionsHeader") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr,
                "Rou_fhwa_2000_model_applied"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }

            // FHWA 2000 roundabout model options
            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSFHWAUseCUR") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            // Urban compact is read only from a site that has the FHWA 2000 model applied. The
            // other site passes null, the same way the HCM6 extended row above does.
            if (CreateRowWithProperties(
                    _site1.ModelSetting.Rou_fhwa_2000_model_applied ? _site1.ModelSetting : null,
                    _site2.ModelSetting.Rou_fhwa_2000_model_applied ? _site2.ModelSetting : null,
                    tr, tr,
                    "Rou_fhwa_2000_urban_compact_applied"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }
            #endregion

            #region HCM 2000
            tr = new TableRow();
            // HCM 2000 roundabout model
            tc = createValueCell(TryFindResource("dialogtextAMSHCM2000RoundaboutModel") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr,
                "Rou_hcm_2000_model_applied"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }
            #endregion

            #region NAASRA 1986
            tr = new TableRow();
            // NAASRA 1986 Model options
            tc = createValueCell(TryFindResource("dialogtextAMSNAASRA1986RoundaboutModel") as string, TextAlignment.Left, enumSITableCellSuperscript.Superscript);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);

            if (CreateRowWithProperties(_site1.ModelSetting, _site2.ModelSetting, tr, tr,
                "Rou_naasra_1986_model_applied"))
            {
                hasdiff = true;
                trg.Rows.Add(tr);
            }
            #endregion

            // Empty footer text when at least one option row was added; otherwise it reads "No
            // Difference".
            if (hasdiff)
                (FindName("runRouOptionsFooter") as Run).Text = "";
            else
                (FindName("runRouOptionsFooter") as Run).Text = "No Difference";
            return;
        }

        /// <summary>
        /// Fills rowGroupRoundaboutData with a block for each leg orientation. Each block has two
        /// rows, one per site, followed by a separator row. hasDiff drives the footer, the same way
        /// hasdiff does in the options table.
        /// </summary>
        private void populateRoundaboutDataTable()
        {

            bool hasDiff = false;

            if (!_site1.IsRoundabout || !_site2.IsRoundabout)
            {
                (FindName("runRouDataFooter") as Run).Text = "Data Not Applicable To Both Sites";
                return;
            }

            (FindName("runRoundaboutDataCirculatingLanesUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_lanes");
            (FindName("runRoundaboutDataCirculatingWidthUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_circulating_width");
            (FindName("runRoundaboutDataIslandDiameterUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_island_diameter");
            (FindName("runRoundaboutDataInscribedDiameterUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_inscribed_diameter");
            (FindName("runRoundaboutEntryRadiusUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_radius");
            (FindName("runRoundaboutEntryAngleUnit") as Run).Text = Site.GetNumericDataItemsUnitsString("numericdataitem_entry_angle");

            // The column count sizes the separator cell added after each leg's pair of rows.
            int col_count = (FindName("tableRoundaboutData") as Table).Columns.Count;
            TableRowGroup trg = FindName("rowGroupRoundaboutData") as TableRowGroup;
            trg.Rows.Clear();

            // Orientations 0 to 7 are scanned, so a leg with any other Orientation is never
            // listed.
            for (int orientation = 0; orientation < 8; orientation++)
            {
                bool isAvailable = false;
                Leg l1, l2;
                // Only the first leg in SortedLegs order with this orientation is used. A second
                // leg with the same orientation in a site is never compared.
                l1 = _site1.SortedLegs.FirstOrDefault(x => (int)x.Orientation == orientation);
                l2 = _site2.SortedLegs.FirstOrDefault(x => (int)x.Orientation == orientation);

                if (l1 == null && l2 == null)
                    continue;

                // Each site gets its own row, headed by its name in bold. Every
                // CreateRowWithProperties call below appends to these same two rows.
                TableRow tr1 = new TableRow();
                TableRow tr2 = new TableRow();
                tr1.Cells.Add(createSiteCell(_site1.Name, TextAlignment.Left, FontWeights.Bold));
                tr2.Cells.Add(createSiteCell(_site2.Name, TextAlignment.Left, FontWeights.Bold));
                List<string> compare = new List<string>(new string[] { "Orientation|enumLegOrientation", "Name" });
                // Leg orientation and name are compared first. Either leg may be null when only
                // one site has a leg at this orientation.
                if (CreateRowWithProperties(l1, l2, tr1, tr2, compare.ToArray()))
                    isAvailable = true;

                Leg_roundabout r1=null, r2=null;
                if (l1!=null)
                    r1 = l1.LegRoundabout;
                if (l2 != null)
                    r2 = l2.LegRoundabout;

                // When neither leg has roundabout data, the loop moves on. This discards the two
                // rows even if the orientation or name call returned true.
                if (r1 == null && r2 == null)
                    continue;

                // Roundabout
                compare = new List<string>(new string[] { "Num_circulating_lanes", "Circulating_width", "Island_diameter" });
                if (CreateRowWithProperties(r1, r2, tr1, tr2, compare.ToArray()))
                    isAvailable = true;

                // The conditional operator binds looser than ||, so this reads as (r1 == null ||
                // l1.IsOneWayExit) ? null : (r1.Inscribed_diameter_user ? r1 : null). r1 is
                // non-null only when l1 is, so l1 is never dereferenced as null. A leg that is a
                // one-way exit, or whose inscribed diameter is not user-set, contributes null.
                if (CreateRowWithProperties(r1 == null || l1.IsOneWayExit ? null : r1.Inscribed_diameter_user ? r1 : null, r2 == null || l2.IsOneWayExit ? null : r2.Inscribed_diameter_user ? r2 : null, tr1, tr2,
                    "Inscribed_diameter"))
                    isAvailable = true;

                compare = new List<string>(new string[] { "Entry_radius", "Entry_angle" });
                // Entry radius and angle are excluded for one-way exit legs. The nested
                // conditional gives the same null as the r1 == null test, because r1 is null
                // whenever l1 is.
                if (CreateRowWithProperties(l1 == null ? null : l1.IsOneWayExit ? null : r1, l2 == null ? null : l2.IsOneWayExit ? null : r2, tr1, tr2, compare.ToArray()))
                    isAvailable = true;

                if (CreateRowWithProperties(r1 == null || l1.IsOneWayExit ? null : r1, r2 == null || l2.IsOneWayExit ? null : r2, tr1, tr2,
                    "Is_raindrop_design"))
                    isAvailable = true;

                if (CreateRowWithProperties(r1 == null || l1.IsOneWayExit ? null : r1, r2 == null || l2.IsOneWayExit ? null : r2, tr1, tr2,
                    "Is_turbo_island"))
                    isAvailable = true;

                if (CreateRowWithProperties(r1 == null || l1.IsOneWayExit ? null : r1, r2 == null || l2.IsOneWayExit ? null : r2, tr1, tr2,
                    "Circulating_transition_line"))
                    isAvailable = true;

                // Downstream circulating lanes are shown only where the user flag is set. Unlike
                // the rows above, this row is not excluded for one-way exit legs.
                if (CreateRowWithProperties(r1 == null ? null : r1.Num_downstream_circulating_lanes_user ? r1 : null, r2 == null ? null : r2.Num_downstream_circulating_lanes_user ? r2 : null, tr1, tr2,
                    "Num_downstream_circulating_lanes"))
                    isAvailable = true;

                // The rows are added only when at least one comparison returned true. The
                // separator row keeps each orientation's pair visually apart.
                if (isAvailable)
                {
                    hasDiff = true;
                    trg.Rows.Add(tr1);
                    trg.Rows.Add(tr2);
                    TableRow trLine = new TableRow();
                    trLine.Cells.Add(createLineCell(col_count));
                    trg.Rows.Add(trLine);
                }
            }

            if (hasDiff)
                (FindName("runRouDataFooter") as Run).Text = "";
            else
                (FindName("runRouDataFooter") as Run).Text = "No Difference";

            // Left and right padding is applied to the whole row group, even when no rows were
            // added.
            applyRowLeftRightPadding(trg);
            return;
        }
    }
}
