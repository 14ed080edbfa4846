/*
 * Rebuilds a network-by-routes report document whenever its network, report template fragment or
 * route output settings change. When the Network property changes, the existing display is
 * disposed and the handler on the static route-output settings event is moved from the old
 * network's lifetime to the new one before the base class handles the change. Rebuilding runs
 * CreateOrRefreshDisplay first and then the base content build.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using System;
using System.Windows;

namespace AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments
{
    public partial class NetworkRoutesDisplayFlowDoc : BaseNetworkByRoutesOutputFlowDocument
    {
        #region STYLES
        private Style _styleBlockRowHeader;
        #endregion

        #region CONTROLS
        /// <summary>
        /// Owned by this document; it is disposed and set to null on every Network change and on
        /// Dispose.
        /// </summary>
        private NetworkDisplay display;
        #endregion

        #region DEPENDENCY PROPERTIES

        #region MOVEMENT DISPLAY INFO
        public static DependencyProperty MovementDisplayInfoProperty;
        #endregion

        #region MC CLASS
        public static DependencyProperty MCClassProperty;
        #endregion

        #region SHOW ARRIVAL VALUES
        public static DependencyProperty ShowArrivalValuesProperty;
        #endregion

        #region SHOW INPUT VALUES
        public static DependencyProperty ShowInputValuesProperty;
        #endregion

        #endregion

        #region LOCAL PROPERTIES
        private bool isMovementDisplay;
        #endregion

        #region CONSTRUCTOR
        public NetworkRoutesDisplayFlowDoc() { InitializeComponent(); }
        #endregion

        #region ESTABLISH AND MANAGE MODEL
        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The old display is cleared before the base class sees the new network.
            DisposeNetworkDisplay();

            if (e.OldValue != null)
            {
                // The event is static, so without removing the handler it would keep this document
                // referenced and rebuilding. When both values are non-null, removing then adding
                // leaves exactly one subscription.
                UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_NetworkRoute_Output_Changed;
            }

            if (e.NewValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_NetworkRoute_Output_Changed;
            }

            base.NetworkPropertyChanged(e);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // With no network there is nothing to build, so the template change is only recorded
            // by the base.
            if (Network != null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_NetworkRoute_Output_Changed(object sender, EventArgs e)
        {
            // Need to create or refresh Document Content for fonts, formats, etc
            CreateDocumentContent();
        }
        #endregion

        private void PageWidth_Changed(object sender, EventArgs e)
        {
        }

        #region CREATE CONTENT
        protected override void CreateDocumentContent()
        {
            CreateOrRefreshDisplay();

            base.CreateDocumentContent();
        }

        private void DisposeNetworkDisplay()
        {
            try
            {
                // Errors from the display's Dispose are swallowed, and the finally block still
                // sets the field to null, so a repeated call finds null and does nothing.
                if (display != null) display.Dispose();
            }
            catch { }
            finally
            {
                display = null;
            }
        }
        #endregion

        public override void Dispose()
        {
            base.Dispose();
            DisposeNetworkDisplay();
        }
    }
}
