/*
 * Shows a site's analysis outputs as a flow document and builds the header and analysis text for
 * it. The Outputset dependency property is fed from one of two sources. In single-site mode it
 * comes from Site.Outputset_Mostrecent. When a NetworkSite is attached it comes from
 * NetworkSite.SiteOutputset instead. Each source's change event is re-subscribed as the source
 * changes. Every non-null assignment of Outputset starts the document regeneration inherited from
 * the base class. The header and message helpers read Site and Outputset together, and each
 * returns an empty string when either is null.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.CodeDom;
using System.Windows.Media.TextFormatting;
using AlroVex.SI.Mapping;
using System.Runtime.ConstrainedExecution;

namespace AlroVex.SI.UI.Controls
{
    public class BaseSiteOutputFlowDocument : BaseSiteFlowDocument
    {
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public static DependencyProperty OutputsetProperty = DependencyProperty.Register
            (
            nameof(Outputset), typeof(Outputset), typeof(BaseSiteOutputFlowDocument), new PropertyMetadata
                (
                (s, e) =>
                {
                    ((BaseSiteOutputFlowDocument)s).OnOutputsetChanged(e);
                }
                )
            );

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Outputset Outputset
        {
            get { return (Outputset)GetValue(OutputsetProperty); }
            set { SetValue(OutputsetProperty, value); }
        }

        #region Site/Network Site Change Support

        /// <summary>
        /// Support for when the site has changed - the output set is taken from the new site.
        /// If there is no site, then the output set is set to null.
        /// </summary>
        /// <param name="args"></param>
        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The old site's handler is removed under the same SiteMode 0 or 1 condition used when
            // it was added below, so the subscribe and unsubscribe steps stay paired.
            if (args.OldValue != null && SiteMode is 0 or 1)
            {
                (args.OldValue as Site).OutputsetChanged -= Site_OutputsetChanged;
            }

            if (Site is not null)
            {
                // With any other SiteMode, a non-null Site neither sets Outputset nor subscribes,
                // so Outputset keeps whatever value it already had.
                if (SiteMode is 0 or 1)
                {
                    Outputset = Site.Outputset_Mostrecent;

                    Site.OutputsetChanged += Site_OutputsetChanged;
                }
            }
            else
            {
                Outputset = null;
            }
        }

        /// <summary>
        /// Support for when the site's output set has changed - here the document is regenerated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Site_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // The event may be raised off the UI thread, and a dependency property must be set
                // on its owner's thread. Dispatcher.Invoke runs the assignment there and blocks
                // the caller until it finishes.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    // The Site is checked again inside the dispatched action because it may have
                    // been cleared between raising the event and running the action.
                    if (Site is not null)
                    {
                        Outputset = Site.Outputset_Mostrecent;
                    }
                    else
                    {
                        return;
                    }
                }));
            }
            catch
            {
            }
        }

        /// <summary>
        /// Support for when the underlying (single) site property of the 
        /// network site has changed. Regenerates the document.
        /// </summary>
        /// <param name="args"></param>
        protected override void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Only the previous network site's handler is detached here; the handler for the new
            // one is attached after the base call.
            if (args.OldValue is not null)
            {
                (args.OldValue as NetworkSite).OutputsetChanged -= NetworkSiteOutputsetChanged;
            }

            // Once a network site is present, the single site's event no longer drives Outputset,
            // so two sources cannot overwrite each other. Any exception from the removal is
            // absorbed.
            if (NetworkSite is not null && Site is not null)
            {
                try
                {
                    Site.OutputsetChanged -= Site_OutputsetChanged;
                }
                catch
                { 
                    // Absorb
                }
            }

            base.NetworkSitePropertyChanged(args);

            if (NetworkSite is not null)
            {
                // In network mode Outputset comes from the network site's own output set, not from
                // Site.Outputset_Mostrecent.
                Outputset = NetworkSite.SiteOutputset;

                NetworkSite.OutputsetChanged += NetworkSiteOutputsetChanged;
            }
            else
            {
                Outputset = null;
            }
        }

        /// <summary>
        /// Support for when the underlying (single) site's outputset property of the 
        /// network site has changed. Regenerates the document.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NetworkSiteOutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // This follows the same UI-thread marshalling as Site_OutputsetChanged, with
                // NetworkSite checked again inside the dispatched action.
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if (NetworkSite is not null)
                    {
                        Outputset = NetworkSite.SiteOutputset;
                    }
                    else
                    {
                        return;
                    }
                    
                }));
            }
            catch
            {
            }
        }

        #endregion

        #region Support for Single Site Tabs

        private void OnOutputsetChanged(DependencyPropertyChangedEventArgs e)
        {
            // A null Outputset starts no regeneration. The header helpers below also depend on it
            // being non-null.
            if (Outputset != null)
            {
                CreateDocumentContent_Thread();
            }
        }

        protected override void CreateDocumentContent_Thread()
        {
            try
            {
                // Any exception from starting the base regeneration is swallowed, so it never
                // reaches the Outputset setter or the event handlers that set it.
                base.CreateDocumentContent_Thread();
            }
            catch { }
        }

        protected override void CreateDocumentContent()
        {

        }

        #endregion

        #region Content Support

        protected override string getHeaderSiteTypeStr()
        {
            if (Site is null)
            {
                return string.Empty;
            }

            if (Outputset is null)
            {
                return string.Empty;
            }

            // The site type text is looked up by the enum's integer value; for example, a Sitetype
            // of 2 gives the key "enumIntersectionType_2". A site without signals gets only this
            // text.
            string sStr = TryFindResource("enumIntersectionType_" + ((int)Site.Sitetype).ToString()) as string;

            if (!Site.IsSignals)
            {
                return sStr;
            }

            string sControlType;

            // The permitted-movements method takes precedence. Otherwise, US units choose the
            // pretimed label and all other units choose the fixed-time label.
            if (Site.Signal_analysis_method == enumSISignalAnalysisMethods.PermittedMovementsMethod)
            {
                sControlType = TryFindResource("enumTextSignalControlType_1")?.ToString();
            }
            else if (Site.Units == (int)enumUnits.US)
            {
                sControlType = TryFindResource("reportHeaderSignalControlPretimed")?.ToString();
            }
            else
            {
                sControlType = TryFindResource("reportHeaderSignalControlFixedTime")?.ToString();
            }

            // If a resource lookup above returned null, concatenation treats it as empty, and the
            // text becomes just " Coordinated" or " Isolated".
            sControlType += Site.IsEffectiveCoordinated ? " Coordinated" : " Isolated";

            // Setup the header
            string sTitle = string.Format(base.TryFindResource("reportHeaderOutputSignalisedSite") as string, sStr, sControlType, Outputset.CurrentOutputSequence.Cycle_time);

            // The cycle-time option text is appended directly after the formatted title, which
            // holds the site type, control type and current cycle time.
            sTitle += getCycleTimeOptionStr();

            // This reads Outputset rather than Site.Outputset_Mostrecent. In network mode the two
            // can differ, since Outputset there comes from NetworkSite.SiteOutputset.
            if (Outputset.CurrentOutputSequence.Sequence.Phases.Any(p => p.Is_variable))
            {
                sTitle = sTitle + System.Environment.NewLine + TryFindResource("reportHeaderOutputVariableSequenceAnalysis")?.ToString();
            }

            return sTitle;
        }

        /// <summary>
        /// Builds the cycle-time option text for the header, which is empty for a null Site or null
        /// Outputset.
        /// </summary>
        protected virtual string getCycleTimeOptionStr()
        {
            string sTitle = string.Empty;

            if (Site is null)
            {
                return sTitle;
            }

            if (Outputset == null)
            {
                return sTitle;
            }

            // A non-zero minimum-cycle-time flag overrides Cycle_time_option completely, and the
            // method returns before the max-green line can be added.
            if (Outputset.CurrentOutputSequence.Cycle_time_minimum_flag != 0)
            {
                sTitle = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, (TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_MinCycleTime") as string));

                return sTitle;
            }

            int iOption = Outputset.CurrentOutputSequence.Cycle_time_option;

            // Options 0, 2 and 3 use the plain format, and options 1 and 4 use the optimum format.
            // Any other value leaves the text empty, but it still reaches the option-4 check
            // below.
            switch (iOption)
            {
                case 0:
                case 2:
                case 3:

                    // Just Site Option
                    sTitle = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + iOption.ToString())?.ToString());

                    break;

                case 1:
                case 4:

                    // Optimum cycle time as it is considered a computed result
                    sTitle = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "Site " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + iOption.ToString())?.ToString(), TryFindResource("reportOptimumCycleTimeObjective_" + Site.ModelSetting.Performance_measure.ToString()));

                    break;
            }

            if (iOption == 4)
            {
                // F1 rounds to one decimal place, so 62.47 becomes "62.5".
                string sMaxGreenSetting = Outputset.CurrentOutputSequence.Max_green_percent.ToString("F1");

                sTitle += System.Environment.NewLine + string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, sMaxGreenSetting);
            }

            return sTitle;
        }

        /// <summary>
        /// Builds the analysis message that matches the site's selected analysis option. Options
        /// not listed in the switch return an empty string.
        /// </summary>
        protected virtual string getAnalysisMessage()
        {
            string sTitle = string.Empty;
            string sFlowScaleStr;
            string sSensGrpParamValueStr;
            string sDesLifeYearStr;

            if (Site is null)
            {
                return sTitle;
            }

            if (Outputset is null)
            {
                return sTitle;
            }

            // In each case, the literal "NULL" is shown when that option's output object is
            // missing. The "Const" format is chosen when the site's option does not match the
            // method the output set was produced with.
            switch ((AlroVex.SI.Resources.enumSIAnalysisOptions)Site.AnalysisData.Analysis_option)
            {
                case AlroVex.SI.Resources.enumSIAnalysisOptions.SensitivityAnalysis:

                    sSensGrpParamValueStr = "NULL";

                    if (Outputset.OutputAnalysisSensitivity != null)
                    {
                        // A scale of 1.24 formats to "1.2".
                        sSensGrpParamValueStr = Outputset.OutputAnalysisSensitivity.Selected_parameter_scale.ToString("F1");
                    }

                    if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                    {
                        sTitle = string.Format(TryFindResource("reportSensitivityAnalysisMsgFormat") as string, Site.AnalysisData.SelectedSensitivityGroup.ParameterName, sSensGrpParamValueStr);
                    }
                    else
                    {
                        sTitle = string.Format(TryFindResource("reportSensitivityAnalysisConstFactMsgFormat") as string, Site.AnalysisData.SelectedSensitivityGroup.ParameterName, sSensGrpParamValueStr);
                    }

                    break;

                case AlroVex.SI.Resources.enumSIAnalysisOptions.DesignLifeAnalysis:

                    sDesLifeYearStr = "NULL";

                    if (Outputset.OutputAnalysisDesignLife != null)
                    {
                        // F0 rounds to a whole number, so 12.6 gives "13".
                        sDesLifeYearStr = Outputset.OutputAnalysisDesignLife.Selected_future_year.ToString("F0");
                    }

                    if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                    {
                        sTitle = string.Format(TryFindResource("reportDesignLifeAnalysisMsgFormat") as string, TryFindResource(string.Format("reportDesignLifeAnalysisObjective_{0}", Site.AnalysisData.DesignLife.Target)), sDesLifeYearStr);
                    }
                    else
                    {
                        sTitle = string.Format(TryFindResource("reportDesignLifeAnalysisConstYearMsgFormat") as string, sDesLifeYearStr);
                    }

                    break;

                case AlroVex.SI.Resources.enumSIAnalysisOptions.FlowscaleAnalysis:

                    sFlowScaleStr = "NULL";

                    if (Outputset.OutputAnalysisFlowScale != null)
                    {
                        sFlowScaleStr = Outputset.OutputAnalysisFlowScale.Largest_movement_flow_scale.ToString("F1");
                    }

                    if (Site.AnalysisData.Analysis_option == Outputset.Analysis_method)
                    {
                        sTitle = string.Format(TryFindResource("reportFlowScaleAnalysisMsgFormat") as string, TryFindResource(string.Format("reportFlowScaleAnalysisObjective_{0}", Site.AnalysisData.Flowscale.Target)), sFlowScaleStr);
                    }
                    else
                    {
                        sTitle = string.Format(TryFindResource("reportFlowScaleAnalysisConstFactMsgFormat") as string, sFlowScaleStr);
                    }

                    break;
            }

            return sTitle;
        }

        /// <summary>
        /// Looks up a status description for the selected analysis option. It stays empty when the
        /// matching output is missing or its status is zero or below.
        /// </summary>
        protected virtual string getAnalysisStatusMessage()
        {
            string sStat = string.Empty;

            if (Site is null)
            {
                return sStat;
            }

            if (Outputset is null)
            {
                return sStat;
            }

            switch ((AlroVex.SI.Resources.enumSIAnalysisOptions)Site.AnalysisData.Analysis_option)
            {
                case AlroVex.SI.Resources.enumSIAnalysisOptions.SensitivityAnalysis:

                    if (Outputset.OutputAnalysisSensitivity != null)
                    {
                        if (Outputset.OutputAnalysisSensitivity.Analysis_status > 0)
                        {
                            // The status number becomes part of the resource key; for example, a
                            // status of 3 gives "reportSensitivityAnalysisDescrip_3".
                            sStat = TryFindResource(string.Format("reportSensitivityAnalysisDescrip_{0}", Outputset.OutputAnalysisSensitivity.Analysis_status)) as string;
                        }
                    }

                    break;

                case AlroVex.SI.Resources.enumSIAnalysisOptions.DesignLifeAnalysis:

                    if (Outputset.OutputAnalysisDesignLife != null)
                    {
                        if (Outputset.OutputAnalysisDesignLife.Analysis_status > 0)
                        {
                            sStat = TryFindResource(string.Format("reportDesignLifeAnalysisDescrip_{0}", Outputset.OutputAnalysisDesignLife.Analysis_status)) as string;
                        }
                    }

                    break;

                case AlroVex.SI.Resources.enumSIAnalysisOptions.FlowscaleAnalysis:

                    if (Outputset.OutputAnalysisFlowScale != null)
                    {
                        if (Outputset.OutputAnalysisFlowScale.Analysis_status > 0)
                        {
                            sStat = TryFindResource(string.Format("reportFlowScaleAnalysisDescrip_{0}", Outputset.OutputAnalysisFlowScale.Analysis_status)) as string;
                        }
                    }

                    break;
            }

            return sStat;
        }

        #endregion

        #region Support for numeric data

        /// <summary>
        /// Produces a right-aligned cell with superscript mode, whose text is formatted by
        /// numericDataToString.
        /// </summary>
        protected TableCell createNumericValueCell(object data, string dataItemName)
        {
            return createValueCell
                (
                   numericDataToString(data, dataItemName),
                   TextAlignment.Right,
                   enumSITableCellSuperscript.Superscript
                );
        }
        #endregion

        /// <summary>
        /// Formats the value with fixed decimal places according to the data item name, the site
        /// model's base model id and the site control type. Site and Site.Model must be non-null,
        /// since both are dereferenced without a check.
        /// </summary>
        private string numericDataToString(object data, string dataItemName)
        {
            return SIResourceManager.GetFormattedNumericDataItemString
            (
                data,
                dataItemName,
                Site.Model.Base_model_id,
                Site.Sitecontroltype,
                enumSIDataItemFormattingModes.FixedDecimalPlaces
            );
        }
        
    }
}
