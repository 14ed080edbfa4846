/*
 * Renders a network display as a flow document page and keeps it current as its inputs change.
 * Each of the four registered display options, and any change to the report template fragment,
 * rebuilds the content once a network is present. A rebuild refreshes the display before the base
 * class builds the page. When the network is replaced, the old display and the section's blocks
 * are released first.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;
using AlroVex.SI.UI.ReportFragments.NetworkReportFragments;
using AlroVex.SI.UI;

namespace AlroVex.SI.UI.ReportFragments.NetworkReportFragments
{
    public partial class NetworkDisplayFlowDoc : BaseNetworkOutputFlowDocument
    {
        private NetworkDisplay display;

        private BitmappableBlockUIContainer _bitmappableContainer;

        #region DependencyProperties

        /// <summary>
        /// Registered with only a callback, so this starts as null and MCClass starts at 0, while
        /// the two Show flags below default to true.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(Res_movementdisplay),
            typeof(NetworkDisplayFlowDoc), new PropertyMetadata(OnMovementDisplayInfoPropertyChanged));

        public static DependencyProperty MCClassProperty = DependencyProperty.Register("MCClass", typeof(int),
            typeof(NetworkDisplayFlowDoc), new PropertyMetadata(OnMCClassPropertyChanged));

        public static DependencyProperty ShowArrivalValuesProperty = DependencyProperty.Register("ShowArrivalValues", typeof(bool),
            typeof(NetworkDisplayFlowDoc), new PropertyMetadata(true, OnShowArrivalValuesPropertyChanged));

        public static DependencyProperty ShowInputValuesProperty = DependencyProperty.Register("ShowInputValues", typeof(bool),
            typeof(NetworkDisplayFlowDoc), new PropertyMetadata(true, OnShowInputValuesPropertyChanged));
        #endregion

        private static void OnMovementDisplayInfoPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((NetworkDisplayFlowDoc)d).OnDisplayOptionChanged();

        private static void OnMCClassPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((NetworkDisplayFlowDoc)d).OnDisplayOptionChanged();

        private static void OnShowArrivalValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((NetworkDisplayFlowDoc)d).OnDisplayOptionChanged();

        private static void OnShowInputValuesPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((NetworkDisplayFlowDoc)d).OnDisplayOptionChanged();

        /// <summary>
        /// A display option set after the network redraws the page; before the network is set
        /// there is nothing to draw.
        /// </summary>
        private void OnDisplayOptionChanged()
        {
            if (Network != null) CreateDocumentContent();
        }

        private bool isMovementDisplay;

        NetworkSite _selectedNetworkSite;

        public NetworkDisplayFlowDoc()
        {
            InitializeComponent();
        }

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Runs before the base handles the new network, so no display or blocks from the old
            // network remain when the base reacts.
            DisposeNetworkDisplay();

            base.NetworkPropertyChanged(args);
        }

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            if (Network != null) CreateDocumentContent();
        }

        protected override void CreateDocumentContent()
        {
            // The display is brought up to date before the base class builds its part of the
            // document.
            CreateOrRefreshDisplay();
            base.CreateDocumentContent();
        }

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Rebuilds whenever the standard report fragment settings change; unlike the property
            // callbacks, it does not check Network first.
            CreateDocumentContent();
        }

        private void DisposeNetworkDisplay()
        {
            // Exceptions from Dispose are swallowed, and the finally block still drops the
            // reference. A later call then finds null and disposes nothing a second time.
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

            try
            {
                // The bitmappable container reference is dropped even if clearing the section's
                // blocks throws.
                sectionContainer.Blocks.Clear();
            }
            catch
            {
            }
            finally
            {
                _bitmappableContainer = null;
            }

        }

        public override void Dispose()
        {
            base.Dispose();
            // Runs after the base cleanup; because both references were nulled earlier, repeated
            // calls release nothing further.
            DisposeNetworkDisplay();
        }
    }
}
