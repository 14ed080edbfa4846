/*
 * Builds the network display part of a route output report as a flow document. Content is rebuilt
 * when the report template fragment changes and when route output options change. The subscription
 * to route output option changes lasts only while an assign scheme is set. The network display is
 * released whenever the scheme changes and when the document is disposed.
 */
using System;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Mapping;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.ReportFragments.AssignRouteReportFragments
{
    public partial class AssignRouteDisplayFlowDoc : BaseRouteOutputFlowDocument
    {
        /// <summary>
        /// Set to null after each release.
        /// </summary>
        private NetworkDisplay display;


        public static DependencyProperty MovementDisplayInfoProperty;
        public static DependencyProperty MCClassProperty;
        public static DependencyProperty ShowArrivalValuesProperty;
        public static DependencyProperty ShowInputValuesProperty;

        private bool isMovementDisplay = false;

        public AssignRouteDisplayFlowDoc() : base()
        {
            InitializeComponent();
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The display belongs to the old scheme, so it is released before the base class
            // handles the new one.
            DisposeNetworkDisplay();

            // Removing before adding leaves exactly one subscription when one scheme replaces
            // another; a null new scheme leaves none.
            if (args.OldValue != null)
                UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_Route_Output_Changed;

            if (args.NewValue != null)
                UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_Route_Output_Changed;

            base.AssignSchemePropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();
        }

        private void UserSettingsManager_Route_Output_Changed(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // The display is prepared before the base class builds the document content.
            CreateOrRefreshDisplay();
            base.CreateDocumentContent();

        }


        private void DisposeNetworkDisplay()
        {
            try
            {
                // Disposal errors are swallowed, and finally clears the field either way, so a
                // second call finds null and does nothing.
                if (display != null)
                {
                    display.Dispose();
                }
            }
            catch
            {
            }
            finally
            {
                display = null;
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeNetworkDisplay();
        }
    }
}
