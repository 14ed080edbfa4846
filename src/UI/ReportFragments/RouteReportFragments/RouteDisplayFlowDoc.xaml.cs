/*
 * Builds a route report flow document that rebuilds its content whenever its route, its report
 * fragment template or the route output settings change. Changing the route first disposes the
 * current network display, then moves the settings-change subscription from the old route to the
 * new one. Every rebuild refreshes the display before the base class builds the document. On
 * disposal, the display is released after the base cleanup.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.Utilities;
using static AlroVex.SI.UI.Classes.UserSettingsManager;

namespace AlroVex.SI.UI.ReportFragments.RouteReportFragments
{
    /// <summary>
    /// Interaction logic for RouteDisplayFlowDoc.xaml
    /// </summary>
    public partial class RouteDisplayFlowDoc : BaseRouteOutputFlowDocument, IComponentConnector
    {
        /// <summary>
        /// Stays set until the route changes or the document is disposed; DisposeNetworkDisplay
        /// disposes it and clears it.
        /// </summary>
        NetworkDisplay display = null;

        public static DependencyProperty MovementDisplayInfoProperty;
        public static DependencyProperty MCClassProperty;
        public static DependencyProperty ShowArrivalValuesProperty;
        public static DependencyProperty ShowInputValuesProperty;

        /// <summary>
        /// Registers all four dependency properties once per type, before any instance exists.
        /// </summary>
        static RouteDisplayFlowDoc()
        {
            MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(AlroVex.SI.Resources.Res_movementdisplay), typeof(RouteDisplayFlowDoc));
            MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(RouteDisplayFlowDoc));
            ShowArrivalValuesProperty = DependencyProperty.Register("ShowArrivalValues", typeof(bool), typeof(RouteDisplayFlowDoc));
            ShowInputValuesProperty = DependencyProperty.Register("ShowInputValues", typeof(bool), typeof(RouteDisplayFlowDoc));
        }

        private bool isMovementDisplay;

        public RouteDisplayFlowDoc() : base()
        {
            InitializeComponent();
        }


        protected override void RoutePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // The display belongs to the previous route, so it is released before the new route is
            // applied.
            DisposeNetworkDisplay();
            // Removing the handler here and adding it below keeps a single settings subscription
            // across successive route changes.
            if (e.OldValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed -= UserSettingsManager_Route_Output_Changed;
            }
            if (e.NewValue != null)
            {
                UserSettingsManager.Options_Route_Output_Changed += UserSettingsManager_Route_Output_Changed;
            }
            base.RoutePropertyChanged(e);
        }


        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // Content is only built once a route is set, even though the template has already been
            // applied by the base call.
            if (Route != null)
            {
                CreateDocumentContent();
            }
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
            // The display step runs before the base build.
            CreateOrRefreshDisplay();
            base.CreateDocumentContent();
        }

        private void DisposeNetworkDisplay()
        {
            // Errors from Dispose are ignored, and the finally block always clears the field, so a
            // second call finds null and does nothing.
            try
            {
                display?.Dispose();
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
            // Base cleanup runs before the network display is released.
            base.Dispose();
            DisposeNetworkDisplay();
        }
    }
}
