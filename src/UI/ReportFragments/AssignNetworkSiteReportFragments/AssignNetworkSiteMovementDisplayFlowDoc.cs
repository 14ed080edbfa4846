/*
 * A WPF flow-document report fragment that shows movement display data for a network site. Changes
 * to either of its two dependency properties, MovementDisplayInfo and MCClass, and changes to the
 * inherited user report template fragment all run the same sequence: CreateDocumentContent, then
 * Refresh. Read-only properties give the arrow color description and six legend rating labels.
 * Each is looked up through MovementDisplayHelper with MovementDisplayInfo.Movementdisplay_id cast
 * to enumSIResourcesMovementDisplays, so they depend on MovementDisplayInfo being set first.
 */
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Movement Display fragment - Flow document.
    /// </summary>
    public partial class AssignNetworkSiteMovementDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        #region Dependency properties
        /// <summary>
        /// The metadata has no explicit default, so the value starts as the type default until a
        /// binding or setter supplies one.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty =
            DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay), typeof(AssignNetworkSiteMovementDisplayFlowDoc), new PropertyMetadata(MovementDisplayInfoPropertyChanged));

        /// <summary>
        /// The static callback required by WPF forwards to the virtual instance overload, so
        /// derived classes can change the reaction by overriding that method.
        /// </summary>
        private static void MovementDisplayInfoPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        { (obj as AssignNetworkSiteMovementDisplayFlowDoc).MovementDisplayInfoPropertyChanged(args); }

        // Movement class
        public static DependencyProperty MCClassProperty =
            DependencyProperty.Register("MCClass", typeof(int), typeof(AssignNetworkSiteMovementDisplayFlowDoc), new PropertyMetadata(MCPropertyChanged));

        /// <summary>
        /// MCClass is an int with default 0, and WPF calls this only when the value actually
        /// changes, so setting 0 on a fresh instance triggers no rebuild.
        /// </summary>
        private static void MCPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        { (obj as AssignNetworkSiteMovementDisplayFlowDoc).MCPropertyChanged(args); }

        #endregion  // Dependency properties


        private SiteDisplay movDisplay;

        /// <summary>
        /// Initializes a new instance of AssignNetworkSiteMovementDisplayFlowDoc.
        /// </summary>
        public AssignNetworkSiteMovementDisplayFlowDoc()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The base handler runs first, so any state it updates is in place before the content is
        /// rebuilt from it.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            CreateDocumentContent();

            Refresh();
        }

        /// <summary>
        /// Gets or sets the Movement Display information for assigned NetworkSite
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get { return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }
        /// <summary>
        /// Gets or sets the Movement Class information for assigned NetworkSite
        /// </summary>
        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }
        /// <summary>
        /// Overrides that skip the base call also skip the rebuild and Refresh for MCClass changes.
        /// </summary>
        protected virtual void MCPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateDocumentContent();

            Refresh();
        }


        public string ArrowColorDescription
        {
            // Unlike the legend texts, the arrow description also depends on the inherited
            // NetworkSite, not only on the display id.
            get { return MovementDisplayHelper.GetMovementDisplayArrowColorDescription(NetworkSite, (enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id); }
        }

        public bool ShowLegend
        {
            get { return true; } // Keep the flexibility!
        }

        /// <summary>
        /// The six legend properties differ only in the enumSIMovementDisplayRatings value passed,
        /// from Excellent down to VeryPoor, with the same display id each time.
        /// </summary>
        public string LegendRatingText_Excellent
        {
            get { return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent); }
        }
        public string LegendRatingText_VeryGood
        {
            get { return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood); }
        }
        public string LegendRatingText_Good
        {
            get { return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good); }
        }
        public string LegendRatingText_Fair
        {
            get { return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair); }
        }
        public string LegendRatingText_Poor
        {
            get { return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor); }
        }
        public string LegendRatingText_VeryPoor
        {
            get { return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor); }
        }

        /// <summary>
        /// This runs the same rebuild sequence as the MCClass and template handlers, so a new
        /// MovementDisplayInfo is reflected in the content and in the legend and arrow properties
        /// read afterwards.
        /// </summary>
        protected virtual void MovementDisplayInfoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            CreateDocumentContent();

            Refresh();
        }
    }
}
