/*
 * A WPF flow-document report fragment for saturation flows that keeps its content current. When
 * the user report template fragment changes, or when the signal-timing-output or leg-order user
 * settings change while a scheme is assigned, it calls CreateDocumentContent. A change of site
 * output option restyles only the saturation-flows row background and paragraph style.
 */
namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    using System;
    using System.Windows;
    using System.Xml.Serialization;
    using Data = AlroVex.SI.Data;
    using Resources = AlroVex.SI.Resources;
    using AlroVex.SI.UI.Classes;
    using AlroVex.SI.UI.Controls;


    public partial class AssignNetworkSiteSaturationFlowsMovFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Fields

        private string _valueShortPedStr = "Ped";

        #endregion


        #region Constructors
        
        /// <summary>
        /// Initialises an instance of RALTELOR.OutputReportFragments.SaturationFlowsMovFlowDoc.
        /// </summary>
        public AssignNetworkSiteSaturationFlowsMovFlowDoc()
        {
            InitializeComponent();
        }
        
        #endregion Constructors


        #region Event handlers

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (args.OldValue != null)
            {
                // Removing the handlers from the old scheme before re-adding them for the new one
                // means that replacing one non-null scheme with another still leaves one
                // subscription per event. A new delegate removes the existing one because
                // delegates compare equal by target and method.
                UserSettingsManager.Options_Signal_Timing_Output_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                // A leg order change reuses the signal-timing handler, so both settings lead to
                // the same rebuild.
                UserSettingsManager.Options_LegOrder_Changed -= new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }

            base.AssignSchemePropertyChanged(args);

            if (args.NewValue != null)
            {
                UserSettingsManager.Options_Signal_Timing_Output_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
                UserSettingsManager.Options_LegOrder_Changed += new EventHandler(UserSettingsManager_Options_Signal_Timing_Output_Changed);
            }
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // The base update runs first, so the new template fragment is in place before the
            // content is rebuilt.
            CreateDocumentContent();
        }

        protected override void SiteOutputOptionPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SiteOutputOptionPropertyChanged(args);

            // The base handler runs first so that these helpers read the new site output option.
            this.trSatFlows.Background = GetSiteOutputOptionBrush();
            this.paraSatFlows.Style = GetSiteOutputOptionParaStyle();
        }

        private void UserSettingsManager_Options_Signal_Timing_Output_Changed(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            this.CreateDocumentContent();
        }

        #endregion Event handlers
    }
}
