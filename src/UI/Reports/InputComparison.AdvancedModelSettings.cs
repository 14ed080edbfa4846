/*
 * Builds two tables of a report that compares two sites: advanced model settings and model
 * parameters. Both methods follow the same path. They clear their row group and return early when
 * neither site has the source object. Otherwise they put the site names into the header runs and
 * build one candidate row per compared property, each starting with a styled header cell. A row is
 * added to the table only when CreateRowWithProperties returns true, and a footer run reads "No
 * Difference" when no row was added.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Reports
{
    /// <summary>
    /// Interaction logic for InputComparison.xaml
    /// </summary>
    public partial class InputComparison : BaseSite2FlowDocument
    {
        /// <summary>
        /// Fills the advanced model settings table from the ModelSetting of _site1 and _site2.
        /// </summary>
        private void populateAdvancedModelSettingsTable()
        {
            TableRow tr;
            TableCell tc;
            bool anyDifference = false;

            // Clear all rows
            TableRowGroup trg = FindName("rowGroupAdvancedModelSettings") as TableRowGroup;
            // Rows are cleared before the null check, so an earlier population never stays on
            // screen when both settings are missing; the header and footer runs keep their
            // previous text in that case.
            trg.Rows.Clear();

            Site_modelsetting modSet1 = _site1.ModelSetting;
            Site_modelsetting modSet2 = _site2.ModelSetting;

            // The method only stops when both settings are null; if one side is null it still goes
            // on and passes that null into CreateRowWithProperties.
            if (modSet1 == null && modSet2 == null)
                return;

            // Headers
            (FindName("runSiteAdvModSet1") as Run).Text = _site1.Name;
            (FindName("runSiteAdvModSet2") as Run).Text = _site2.Name;

            // A new TableRow is made for every property because a WPF element can have only one
            // parent. A row that is dropped simply goes unused, and the next block replaces tr and
            // tc.
            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSLOSMethod") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            // The same row is passed twice, so the cells that CreateRowWithProperties builds land
            // in the row that already holds the header cell. Each string gives a property name,
            // and the part after the bar goes with it to that call.
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Los_method|enumSILOSMethods" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSLOSTarget") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Los_target|dialogtextAMSComboLOSTarget" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextPedLOSTarget") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Ped_los_target|dialogtextAMSComboLOSTarget" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSPerformanceMeasure") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Performance_measure|dialogtextAMSComboPerfMeasure" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextAMSQueueInOutput") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Percentile_queue_option|dialogtextAMSPercentileQueue" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("numericdataitem_percentile_queue") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            // Here there is no bar, only the bare property name; the same goes for Hours_per_year
            // and the short lane entry below.
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Percentile_queue" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("numericdataitem_hours_per_year") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Hours_per_year" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("dialogtextNetworkDataIncludeShortLanesCheckboxContent") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            // This is the last candidate row; the footer after it depends on whether any of these
            // eight calls returned true.
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Shortlane_queue_storage_ratio_incl" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            (FindName("runAdvModSetFooter") as Run).Text = anyDifference ? "" : "No Difference";
        }
        /// <summary>
        /// Fills the model parameters table: car-equivalent rows for the movement classes come
        /// first, then the SiteModelParameter flags, then one value taken from ModelSetting.
        /// </summary>
        private void populateAdvancedModelParametersTable()
        {
            int id;
            TableRow tr = null;
            TableCell tc = null;
            bool anyDifference = false;

            // Clear all rows
            TableRowGroup trg = FindName("rowGroupModelParameters") as TableRowGroup;
            trg.Rows.Clear();

            // Assign general tables
            Sitemodelparameter modPar1 = _site1.SiteModelParameter;
            Sitemodelparameter modPar2 = _site2.SiteModelParameter;
            Site_modelsetting modSet1 = _site1.ModelSetting;
            Site_modelsetting modSet2 = _site2.ModelSetting;

            // Only the parameter objects are checked here. The final row reads the settings
            // objects, which may still be null.
            if (modPar1 == null && modPar2 == null)
                return;

            // Headers
            (FindName("runSiteModParam1") as Run).Text = _site1.Name;
            (FindName("runSiteModParam2") as Run).Text = _site2.Name;

            //Car Equivalents
            Movement_class pc1, pc2;
            // Movement class IDs are tried from 1 through 12. A class with an ID outside that
            // range gets no row.
            for (id = 1; id <= 12; id++)
            {
                // IDs are matched by their string form. When _compareUnderlyingModel is set, the
                // second site is looked up in CurrentVersionMovementClasses rather than its
                // included classes.
                pc1 = _site1.IncludedMovementClasses.FirstOrDefault(m => m.ID.ToString() == id.ToString());
                if (_compareUnderlyingModel)
                    pc2 = _site2.CurrentVersionMovementClasses.FirstOrDefault(m => m.ID.ToString() == id.ToString());
                else
                    pc2 = _site2.IncludedMovementClasses.FirstOrDefault(m => m.ID.ToString() == id.ToString());

                // A class ID that neither site has produces no row.
                if (pc1 == null && pc2 == null)
                    continue;
                // In underlying-model mode, rows are driven by the first site. A class the second
                // site has but the first lacks is skipped, so for ID 5 present only on _site2,
                // nothing is shown.
                if (_compareUnderlyingModel && pc1 == null)
                    continue;

                tr = new TableRow();
                // The label takes the second site's display name when it has the class. Otherwise
                // it falls back to pc1, which cannot be null here because of the two checks above.
                if (pc2 != null)
                    tc = createValueCell(TryFindResource("reportInputPassengerCarEquivalents") + ": " + pc2.LongName_ForDisplay, System.Windows.TextAlignment.Left);
                else
                {
                    tc = createValueCell(TryFindResource("reportInputPassengerCarEquivalents") + ": " + pc1.LongName_ForDisplay, System.Windows.TextAlignment.Left);
                }
                tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
                tr.Cells.Add(tc);
                // Either pc1 or pc2 may still be null at this point; only the case where both are
                // null was ruled out.
                if (CreateRowWithProperties(pc1, pc2, tr, tr, new string[] { "Pc_equivalent" }))
                {
                    anyDifference = true;
                    trg.Rows.Add(tr);
                }
            }

            // The following rows compare the SiteModelParameter objects one property at a time.
            tr = new TableRow();
            tc = createValueCell(TryFindResource("reportInputMinProbabilityBlockage") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modPar1, modPar2, tr, tr, new string[] { "Min_prob_blockage" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("reportInputExcludeGeometricDelay") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modPar1, modPar2, tr, tr, new string[] { "Is_geometric_delay_excluded" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("reportInputHCMDelayFormula") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modPar1, modPar2, tr, tr, new string[] { "Is_hcm_delay_formula_applied" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            tc = createValueCell(TryFindResource("reportInputHCMQueueFormula") as string);
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            if (CreateRowWithProperties(modPar1, modPar2, tr, tr, new string[] { "Is_hcm_queue_formula_applied" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            tr = new TableRow();
            // The unit suffix depends on Site.Units: a value of 1 adds the feet string, and any
            // other value adds the metre string, so the header might read "length (ft)".
            tc = createValueCell(TryFindResource("reportInputEffectiveDetectionZoneLength") + " (" + (Site.Units == 1 ? TryFindResource("unitstring_Ft") as string : TryFindResource("unitstring_M") as string) + ")");
            tc.Style = TryFindResource("styleParagraphVerticalHeader") as Style;
            tr.Cells.Add(tc);
            // This row compares ModelSetting rather than SiteModelParameter, even though it sits
            // in the parameters table.
            if (CreateRowWithProperties(modSet1, modSet2, tr, tr, new string[] { "Midblock_eff_det_zone_len" }))
            {
                anyDifference = true;
                trg.Rows.Add(tr);
            }

            (FindName("runModParamFooter") as Run).Text = anyDifference ? "" : "No Difference";
        }
    }
}
