/*
 * A WPF flow document that renders a network site's lane display and exposes legend and
 * arrow-colour text for its bindings. Content is rebuilt through CreateDocumentContent on the
 * first Loaded event, whenever the report template fragment changes while a Network is set, and
 * whenever MovementDisplayInfo changes. The legend and arrow properties all read the
 * Movementdisplay_id of MovementDisplayInfo, cast it to enumSIResourcesMovementDisplays, and pass
 * it to MovementDisplayHelper, so that property must be set before they are read.
 */
using System;
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.NetworkSiteReportFragments
{
    public partial class NetworkSiteLaneDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        public NetworkSiteLaneDisplayFlowDoc()
        {
            InitializeComponent();

            // Content is built on load rather than in the constructor, so that properties set in
            // XAML or by bindings are already in place.
            Loaded += NetworkSiteLaneDisplayTabItem_Loaded;
        }

        #region Events and event handler definitions

        private void NetworkSiteLaneDisplayTabItem_Loaded(object sender, RoutedEventArgs e)
        {
            CreateDocumentContent();

            // The handler unsubscribes itself, so the content is built on the first load only;
            // Loaded can fire again each time the element re-enters the visual tree.
            Loaded -= NetworkSiteLaneDisplayTabItem_Loaded;
        }

        #endregion

        #region Network properties

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);
        }

        #endregion

        #region Report display definition

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // A template fragment can be assigned before the network, so the rebuild waits until
            // Network is set; once a network exists, every later template change regenerates the
            // document.
            if (Network is not null)
            {
                CreateDocumentContent();
            }
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            CreateDocumentContent();
        }

        #endregion

        #region Network site layout

        private SiteLayout layout;

        public SiteLayout SiteLayout => layout;

        private void DisposeLayout()
        {
            try
            {
                layout?.Dispose();
            }
            catch
            {
            }
            finally
            {
                layout = null;
            }
        }

        #endregion

        #region Movement Display info

        /// <summary>
        ///     The movement display to use
        /// </summary>
        public SI.Resources.Res_movementdisplay MovementDisplayInfo
        {
            get => (SI.Resources.Res_movementdisplay) GetValue(MovementDisplayInfoProperty);
            set => SetValue(MovementDisplayInfoProperty, value);
        }

        /// <summary>
        /// The default is null, and the change callback casts the sender and forwards to the
        /// virtual handler, so derived documents can react to a new display choice.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty =
            DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay),
                typeof(NetworkSiteLaneDisplayFlowDoc), new PropertyMetadata(null,
                    (s, a) => { ((NetworkSiteLaneDisplayFlowDoc) s).MovementDisplayInfoPropertyChanged(a); }));


        protected virtual void MovementDisplayInfoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The rebuild runs on every change, including a reset to null.
            CreateDocumentContent();
        }

        /// <summary>
        /// The description depends on both NetworkSite and the selected display id, so it can
        /// differ between sites even for the same display.
        /// </summary>
        public string ArrowColorDescription =>
            MovementDisplayHelper.GetMovementDisplayArrowColorDescription(NetworkSite,
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id);

        /// <summary>
        /// The legend is always shown.
        /// </summary>
        public bool ShowLegend => true;

        /// <summary>
        /// Each rating text passes the same display id with a different rating, one property for
        /// each of the six ratings from Excellent to VeryPoor.
        /// </summary>
        public string LegendRatingText_Excellent =>
            MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                enumSIMovementDisplayRatings.Excellent);

        public string LegendRatingText_VeryGood =>
            MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                enumSIMovementDisplayRatings.VeryGood);

        public string LegendRatingText_Good =>
            MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                enumSIMovementDisplayRatings.Good);

        public string LegendRatingText_Fair =>
            MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                enumSIMovementDisplayRatings.Fair);

        public string LegendRatingText_Poor =>
            MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                enumSIMovementDisplayRatings.Poor);

        public string LegendRatingText_VeryPoor =>
            MovementDisplayHelper.GetMovementDisplayLegendRatingText(
                (enumSIResourcesMovementDisplays) MovementDisplayInfo.Movementdisplay_id,
                enumSIMovementDisplayRatings.VeryPoor);

        #endregion
    }
}
