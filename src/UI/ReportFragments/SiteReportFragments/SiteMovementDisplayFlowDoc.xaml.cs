/*
 * Builds the content of a WPF flow document that reports per-movement display values for a site,
 * and rebuilds it whenever its inputs change. A static table maps each movement display kind to
 * its definition, shared by every instance. Two dependency properties (the display resource and
 * MCClass) and the inherited template property each trigger the same two-step sequence of
 * CreateDocumentContent followed by Refresh. A held SiteDisplay can be detached from its children
 * and bindings before the reference is dropped.
 */
using System.Collections.Generic;
using System.Linq;
using System.Printing;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.ReportFragments.SiteReportFragments
{
    /// <summary>
    /// Document content for site movement display.
    /// </summary>
    public partial class SiteMovementDisplayFlowDoc : BaseSiteOutputFlowDocument
    {
        #region Constructors

        /// <summary>
        /// Filled once by the static constructor and shared by all instances; it is keyed by
        /// display enum value, so finding a display's definition takes one lookup rather than a
        /// scan of the list.
        /// </summary>
        internal static Dictionary<SI.Resources.enumSIResourcesMovementDisplays, MovementDisplayDefinition> movementDisplayDefinitions;

        /// <summary>
        /// Static constructor.
        /// </summary>
        static SiteMovementDisplayFlowDoc()
        {
            // Register dependency properties.
            // These define the bindable properties whose changes affect the template output directly or indirectly.
            MovementDisplayInfoProperty = DependencyProperty.Register("MovementDisplayInfo", typeof(SI.Resources.Res_movementdisplay), typeof(SiteMovementDisplayFlowDoc), new UIPropertyMetadata(null, MovementDisplayInfoPropertyChanged)); // resource property, not data
            // MCClass defaults to 0. WPF calls the change callback only when the effective value
            // actually changes, so setting the same number again does not rebuild the document.
            MCClassProperty = DependencyProperty.Register("MCClass", typeof(int), typeof(SiteMovementDisplayFlowDoc), new UIPropertyMetadata(0, MCPropertyChanged)); // MC appears in the name of the class and affects structure of output.

            // ToDictionary throws an ArgumentException if two entries share a Display value, so
            // each enum value may appear only once in this list. In the last argument, a format
            // such as F2 turns 0.8567 into 0.86 and F0 turns 12.6 into 13; the level-of-service
            // entry passes null instead.
            movementDisplayDefinitions = new List<MovementDisplayDefinition>
            {
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayLOSShort, "Level_of_service", "movementDisplayLOSShort", null),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayControlDelay, "Delay_control_average","movementDisplayControlDelay", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayDegreeOfSaturation, "Deg_satn", "movementDisplayDegreeOfSaturation", "F2"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayQueue, "Queue_maxback_mean","movementDisplayQueue", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayQueuePercent, "Queue_maxback_percentile","movementDisplayQueuePercent", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayQueueStorageRatio, "Queue_storage_ratio_avg","movementDisplayQueueStorageRatio", "F2"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayQueueStorageRatioPercent, "Queue_storage_ratio_percentile","movementDisplayQueueStorageRatioPercent", "F2"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayQueueDistance, "Queue_dist_maxback_mean", "movementDisplayQueueDistance", "F0"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayQueueDistancePercent, "Queue_dist_maxback_percentile","movementDisplayQueuePercent", "F0"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayProportionQueued, "Proportion_queued","movementDisplayProportionQueued", "F2"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayStopRate, "Stop_rate", "movementDisplayStopRate", "F2"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayTotalStops, "Stops_total", "movementDisplayTotalStops", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayTravelSpeed, "Travel_speed", "movementDisplayTravelSpeed", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayTravelTime, "Travel_time_total", "movementDisplayTravelTime", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayOperatingCost, "Operating_cost_total", "movementDisplayOperatingCost", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayFuelConsumption, "Fuel_consumption_total", "movementDisplayFuelConsumption", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayCarbonDioxide, "Carbon_dioxide_total", "movementDisplayCarbonDioxide", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayCarbonMonoxide, "Carbon_monoxide_total", "movementDisplayCarbonMonoxide", "F1"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayHydrocarbons, "Hydrocarbons_total", "movementDisplayHydrocarbons", "F3"),
                new MovementDisplayDefinition(SI.Resources.enumSIResourcesMovementDisplays.movementDisplayNitrogenOxides, "Nox_total", "movementDisplayNitrogenOxides", "F3"),
            }.ToDictionary(i => i.Display, i => i);
        }

        public SiteMovementDisplayFlowDoc()
        {
            // Loads the XAML half of this partial class, which the document's named elements need
            // before content can be created.
            InitializeComponent();
        }

        #endregion

        #region Property update methods

        /// <summary>
        /// Runs base handling first so the base class has processed the template change before this
        /// class rebuilds anything from it.
        /// </summary>
        protected override void UserReportTemplateReportFragmentPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.UserReportTemplateReportFragmentPropertyChanged(args);

            // Specific handling of property changes.
            if (Site == null)
            {
                // Without a site there is nothing to report, so the content is left as it is until
                // a site is set and the template property changes again.
                return;
            }

            // Content must be created before Refresh runs, so that Refresh works on the new blocks
            // rather than the old ones.
            CreateDocumentContent();
            Refresh();
        }

        #endregion

        #region Dependency properties

        /// <summary>
        /// Assigned in the static constructor, which runs before any instance is created, so the
        /// field is set by the time any instance reads or writes the property.
        /// </summary>
        public static DependencyProperty MovementDisplayInfoProperty;

        public static DependencyProperty MCClassProperty;

        /// <summary>
        /// WPF bindings and styles call SetValue directly and bypass this wrapper, so reaction
        /// logic belongs in the registered callback rather than in the setter.
        /// </summary>
        public SI.Resources.Res_movementdisplay MovementDisplayInfo
        {
            get { return (SI.Resources.Res_movementdisplay)GetValue(MovementDisplayInfoProperty); }
            set { SetValue(MovementDisplayInfoProperty, value); }
        }

        /// <summary>
        /// Registered for this type only, so obj is this class or a subclass; the static callback
        /// hands off to the virtual instance method so subclasses can change the reaction.
        /// </summary>
        private static void MovementDisplayInfoPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteMovementDisplayFlowDoc).MovementDisplayInfoPropertyChanged(args);
        }

        public int MCClass
        {
            get { return (int)GetValue(MCClassProperty); }
            set { SetValue(MCClassProperty, value); }
        }

        /// <summary>
        /// Same hand-off pattern as the display callback, forwarding to the virtual instance
        /// overload of the same name.
        /// </summary>
        private static void MCPropertyChanged(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            (obj as SiteMovementDisplayFlowDoc).MCPropertyChanged(args);
        }

        #endregion

        #region Property content and document generation methods

        /// <summary>
        /// Called when the value of the movement class property changes.  Contents are assembled.
        /// </summary>
        protected virtual void MCPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Rebuilds the whole content for the new MCClass value rather than patching it, then
            // refreshes.
            CreateDocumentContent();
            Refresh();
        }

        /// <summary>
        /// Called when the value of the movement display info property changes.  Contents are assembled.
        /// </summary>
        protected virtual void MovementDisplayInfoPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // Same rebuild-then-refresh order as for MCClass, because a different display resource
            // changes what each movement shows.
            CreateDocumentContent();
            Refresh();
        }

        #endregion
        #region Site display clearing

        private SiteDisplay movDisplay;

        /// <summary>
        /// Detaches a held SiteDisplay: its children are removed and all bindings set on it are
        /// cleared, so it stops tracking the data it was bound to. With no display held, the call
        /// does nothing.
        /// </summary>
        private void DisposeSiteDisplay()
        {
            if (movDisplay != null)
            {
                try
                {
                    // Children are cleared before bindings; any exception from either step is
                    // caught and ignored.
                    movDisplay.Children.Clear();
                    BindingOperations.ClearAllBindings(movDisplay);
                }
                catch
                {
                }
                finally
                {
                    // In finally so the reference is dropped even if clearing threw, which makes a
                    // second call a no-op.
                    movDisplay = null;
                }
            }
        }
        #endregion
    }
}
