/*
 * Code-behind for a WPF flow document that renders a network site's lane display and exposes
 * legend text for binding. Content is built by CreateDocumentContent, which runs on the first
 * Loaded event, when the user report template fragment changes, when the standard fragment
 * settings change, and from MovementDisplayInfoPropertyChanged. The legend getters derive their
 * text from MovementDisplayInfo's Movementdisplay_id. A SiteLayout is held in a private field,
 * exposed read-only and released through DisposeLayout.
 */
using System;
using System.Windows;
using System.Windows.Markup;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Resources;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System.Xml.Serialization;

namespace AlroVex.SI.UI.ReportFragments.AssignNetworkSiteReportFragments
{
    /// <summary>
    /// Interaction logic for AssignNetworkSiteLaneDisplayFlowDoc.xaml
    /// </summary>
    public partial class AssignNetworkSiteLaneDisplayFlowDoc : BaseNetworkSiteOutputFlowDocument
    {
        /// <summary>
        /// Read by SiteLayout; DisposeLayout sets it back to null, so readers must allow for null.
        /// </summary>
        private AlroVex.SI.Graphics.Layout.Site.SiteLayout layout;

        /// <summary>
        /// Backing store used by MovementDisplayInfo's GetValue and SetValue calls.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty;

        public AssignNetworkSiteLaneDisplayFlowDoc()
        {
            this.InitializeComponent();

            // Content is not built in the constructor but deferred until the document has loaded.
            this.Loaded += NetworkSiteLaneDisplayTabItem_Loaded;
        }

        private void NetworkSiteLaneDisplayTabItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            this.CreateDocumentContent();

            // Unsubscribing makes this a one-time build, so later Loaded events, such as re-adding
            // the document to a visual tree, do not rebuild the content a second time.
            this.Loaded -= NetworkSiteLaneDisplayTabItem_Loaded;
        }

        protected override void AssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.AssignSchemePropertyChanged(args);
        }

        #region User Template Report Fragment

        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);
            // The base handler runs first, and only then is the whole document rebuilt for the new
            // fragment.
            this.CreateDocumentContent();
        }
        #endregion


        #region Handle changes to user report fragment settings

        private void UserSettingsManager_StandardReportFragmentSettingsChanged(object sender, EventArgs e)
        {
            // Any change to the standard fragment settings triggers a full rebuild of the content
            // rather than a partial update.
            this.CreateDocumentContent();
        }

        #endregion

        #region Site Layout

        public SiteLayout SiteLayout 
        {
            get
            {
                return layout;
            }
        }

        private void DisposeLayout()
        {
            // A null field makes the method a no-op, so calling it twice is harmless.
            if ( layout != null )
            {
                try
                {
                    this.layout.Dispose();
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    // Clearing the field in finally ensures that layout ends up null even when
                    // Dispose throws.
                    layout = null;
                }
            }
        }

        #endregion


        #region MovementDisplayInfo dependency property

        /// <summary>
        /// The legend getters read Movementdisplay_id from this value without a null check, so it
        /// must be set before any of them are read.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get
            {
                return (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            }
            set
            {
                SetValue(MovementDisplayInfoProperty, value);
            }
        }

        protected virtual void MovementDisplayInfoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
           
            // Rebuilds the document so that the arrows and legend match the new movement display.
            this.CreateDocumentContent();
        }

        #endregion


        #region Top legend information
        public string ArrowColorDescription
        {
            get
            {
                // The numeric id is cast directly to enumSIResourcesMovementDisplays, so it must
                // correspond to a member of that enum. Unlike the rating texts, this description
                // also depends on NetworkSite.
                return MovementDisplayHelper.GetMovementDisplayArrowColorDescription(this.NetworkSite, (enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id);
            }
        }

        public bool ShowLegend
        {
            get
            {
                // The value is constant, so any legend bound to it is always shown.
                return true;
            }
        }

        public string LegendRatingText_Excellent
        {
            get
            {
                // The six rating getters differ only in the rating value they pass, and each one
                // recomputes its text on every read rather than caching it.
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Excellent);
            }
        }

        public string LegendRatingText_VeryGood
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryGood);
            }
        }

        public string LegendRatingText_Good
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Good);
            }
        }

        public string LegendRatingText_Fair
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Fair);
            }
        }

        public string LegendRatingText_Poor
        {
            get
            {
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.Poor);
            }
        }

        public string LegendRatingText_VeryPoor
        {
            get
            {
                // As with the other rating getters, this text changes when MovementDisplayInfo
                // changes, but only when the binding reads the property again.
                return MovementDisplayHelper.GetMovementDisplayLegendRatingText((enumSIResourcesMovementDisplays)this.MovementDisplayInfo.Movementdisplay_id, enumSIMovementDisplayRatings.VeryPoor);
            }
        }
        #endregion
    }
}
