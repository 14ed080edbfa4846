/*
 * Builds a flow-document report fragment that shows a movement display for a network site, with an
 * arrow colour description and a six-level rating legend. Changing the movement display record,
 * the integer class, or the inherited report-fragment property rebuilds the content with
 * CreateDocumentContent and then calls Refresh. All the text properties cast
 * MovementDisplayInfo.Movementdisplay_id to the movement display enum and ask
 * MovementDisplayHelper for the text, so MovementDisplayInfo must be set before any of them is
 * read.
 */
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments;
using System.Windows.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for NetworkSiteMovementDisplayFlowDoc.xaml
    /// </summary>
    ///
    public partial class NetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        private SiteDisplay movDisplay;

        #region "Constructor"

		public NetworkSiteMovementDisplayFlowDoc()
        {
            // Loads the XAML content; the dependency properties keep their registered defaults, a
            // null record and class 0, until set.
            InitializeComponent();
        }

		#endregion

        #region Overrides

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base handler runs first, so the rebuild below sees the state it updates.
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Until a Network is present the change is accepted but no content is built.
            if (Network == null)
                return;

            // The content is rebuilt before Refresh, the same order used by both property-changed
            // handlers below.
            CreateDocumentContent();
            Refresh();
        }

        #endregion

        #region Dependency properties

        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }
        /// <summary>
        /// Defaults to null; each change goes through the static callback to the instance handler
        /// MovementDisplayInfoPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register(nameof(MovementDisplayInfo), typeof(Res_movementdisplay), typeof(NetworkSiteMovementDisplayFlowDoc), new PropertyMetadata(null, MovementDisplayInfoPropertyChanged));
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }
        /// <summary>
        /// Defaults to 0; each change is routed to MCPropertyChanged.
        /// </summary>
        public static DependencyProperty MCClassProperty = DependencyProperty.Register(nameof(MCClass), typeof(int), typeof(NetworkSiteMovementDisplayFlowDoc), new PropertyMetadata(0, MCClassProperty_OnPropertyChanged));
        /// <summary>
        /// The static callbacks cast the sender back to this type so a virtual instance handler can
        /// do the work.
        /// </summary>
        private static void MovementDisplayInfoPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as NetworkSiteMovementDisplayFlowDoc).MovementDisplayInfoPropertyChanged(args);
        }

        private static void MCClassProperty_OnPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as NetworkSiteMovementDisplayFlowDoc).MCPropertyChanged(args);
        }

        /// <summary>
        /// Unlike the inherited handler, this one rebuilds without checking Network; derived types
        /// can override it.
        /// </summary>
        protected virtual void MCPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateDocumentContent();
            Refresh();
        }

        protected virtual void MovementDisplayInfoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateDocumentContent();
            Refresh();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Depends on both NetworkSite and the display id, so the same display can give different
        /// descriptions for different sites.
        /// </summary>
        public string ArrowColorDescription
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayArrowColorDescription(NetworkSite,
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id);
            }
        }

        public bool ShowLegend
        {
            // Always true, so the legend is always shown.
            get { return true; }
        }

        // MOV DISPLAY - Legend

        public string LegendRatingText_Excellent
        {
            get
            {

                // Each legend property passes the same display id with its own rating, so the six
                // labels come from one helper call per rating.
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                    enumSIMovementDisplayRatings.SIMovementDisplay_Excellent);
            }
        }

        public string LegendRatingText_VeryGood
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                    enumSIMovementDisplayRatings.SIMovementDisplay_VeryGood);
            }
        }

        public string LegendRatingText_Good
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                    enumSIMovementDisplayRatings.SIMovementDisplay_Good);
            }
        }

        public string LegendRatingText_Fair
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                    enumSIMovementDisplayRatings.SIMovementDisplay_Fair);
            }
        }

        public string LegendRatingText_Poor
        {
            get
            {
                // For example, this passes SIMovementDisplay_Poor to get the Poor label for the
                // current display.
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                    enumSIMovementDisplayRatings.SIMovementDisplay_Poor);
            }
        }

        public string LegendRatingText_VeryPoor
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                    (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id,
                    enumSIMovementDisplayRatings.SIMovementDisplay_VeryPoor);
            }
        }

        #endregion
    }
}
