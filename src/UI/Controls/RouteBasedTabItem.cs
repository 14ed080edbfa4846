using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;

using AlroVex.SI.Data;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// A <see cref="TabItem"/> that also has properties that make it bindable to a route and a network.
    /// </summary>
    public class RouteBasedTabItem : TabItemBase {
        /// <summary>
        /// Gets or sets the value of the <see cref="Network"/> property
        /// </summary>
        public Network Network {
            get { return (Network)GetValue(NetworkProperty); }
            set { SetValue(NetworkProperty, value); }
        }

        /// <summary>
        /// Gets or sets the value of the <see cref="Route"/> property
        /// </summary>
        public Route Route {
            get { return (Route)GetValue(RouteProperty); }
            set { SetValue(RouteProperty, value); }
        }

        /// <summary>
        /// Whether this tab shows a route other than this one.
        /// </summary>
        public bool ContainsDifferentRoute(Route route) => Route != null && Route != route;

        public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(RouteBasedTabItem), new UIPropertyMetadata(null, ((s, e) => (s as RouteBasedTabItem).NetworkPropertyChanged(e))));
        public static readonly DependencyProperty RouteProperty = DependencyProperty.Register("Route", typeof(Route), typeof(RouteBasedTabItem), new UIPropertyMetadata(null, ((s, e) => (s as RouteBasedTabItem).RoutePropertyChanged(e))));

        /// <summary>
        /// Handles disposal of bound control views and viewmodel
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Clearing Route runs RoutePropertyChanged with the old route as OldValue, which
            // detaches this tab from that route's output event.
            Route = null;
            Network = null;
        }
    
        /// <summary>
        /// Updates information when <see cref="Route"/> has been changed
        /// </summary>
        /// <param name="args">See <see cref="DependencyPropertyChangedEventArgs"/></param>
        protected virtual void RoutePropertyChanged(DependencyPropertyChangedEventArgs args) {
            // Network follows the route's network; clearing the route leaves Network as it was.
            if (Route != null) Network = Route.Network;
            UpdateHeader();
        }

        /// <summary>
        /// Updates information when <see cref="Network"/> has been changed
        /// </summary>
        /// <param name="args">See <see cref="DependencyPropertyChangedEventArgs"/></param>
        protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args) {}

        /// <summary>
        /// Adds chart title and route type to the supplied paragraph
        /// </summary>
        /// <param name="paragraph"></param>
        protected virtual void AddTitleAndType(Paragraph paragraph) {
            // Subclasses call this first so the paragraph starts empty before they add their own
            // inlines.
            paragraph.Inlines.Clear();
            _ = Route;
        }

        /// <summary>
        /// Update header icon, title and tooltip
        /// </summary>
        internal override void UpdateHeader() {
            // With no route the header is left as it was.
            switch (Route != null) {
                case true:
                    Header = new Classes.TabHeaderViewModel { ShortTabName = TabName, FullTabName = FullTabName, Icon = GetIcon(this), McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string, DataItem1 = Route, DataItem2 = null };
                    break;
            }
        }
    }

    /// <summary>
    /// A tab item bound to a <see cref="Route"/>, that uses <see cref="Route.RouteOutput"/> to gather data to create a results chart and report.
    /// </summary>
    public class RouteOutputBasedTabItem : RouteBasedTabItem, IOutputBasedTabItem {
        /// <summary>
        /// Returns the network output data used by the tab's chart and report
        /// </summary>
        public NetworkOutput Output {
            get {
                // Null whenever no route is bound.
                if (Route != null) return Route.RouteOutput;
                return null;
            }
        }

        /// <summary>
        /// See <see cref="RouteBasedTabItem.RoutePropertyChanged(DependencyPropertyChangedEventArgs)"/>
        /// </summary>
        /// <param name="args"></param>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args) {
            base.RoutePropertyChanged(args);
            // Unhook the previous route before hooking the new one, so a replaced route no longer
            // refreshes this tab and no route ever holds this handler twice.
            if (args.OldValue != null) (args.OldValue as Route).RouteOutputChanged -= new EventHandler(Route_RouteOutputChanged);
            if (Route != null) Route.RouteOutputChanged += new EventHandler(Route_RouteOutputChanged);
            // The change event fires only on later changes, so a route that already has output is
            // reported at once here.
            if (Route?.RouteOutput != null) PopulateReport();
        }

        /// <summary>
        /// Triggers chart and table updates when <see cref="Route.RouteOutput"/> is changed
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Route_RouteOutputChanged(object sender, EventArgs e)
        {
            try {
                // force this to execute on the UI thread
                Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
                    {
                        // Gated on the network's output rather than RouteOutput; both Route and
                        // its Network may be null by the time this runs.
                        if (Route?.Network != null) {
                            if (Route.Network.NetworkOutput != null) PopulateReport();
                        }
                    })
                );
            } catch { }
        }

        /// <summary>
        /// Creates or updates a tab report when <see cref="RouteBasedTabItem.Route"/> is replaced with a new instance, i.e. when a <see cref="TabItem"/> is bound to a different route
        /// </summary>
        protected virtual void PopulateReport() {}

        /// <summary>
        /// Template string for cycle time option
        /// </summary>
        /// <param name="NetworkCCG">A NetworkCCG or null</param>
        /// <returns></returns>
        protected virtual string getCycleTimeOptionStr(NetworkCCG NetworkCCG) {
            string str = string.Empty;
            // Network and its NetworkOutput must be set before this is called; the null-group and
            // option 1 branches read networkOut without a check.
            NetworkOutput networkOut = Network.NetworkOutput;
            if (NetworkCCG == null) {
                // For the whole network, the cycle time comes first and the option text is
                // appended after it.
                str = string.Format((string)TryFindResource("reportHeaderOutputNetworkCycleTime"), networkOut.NetworkCycleTime);
                if (networkOut.Cycle_time_option == (int)enumSICycleTimeOptions.NotOptimised) {
                    str += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                } else if (networkOut.Cycle_time_option == (int)enumSICycleTimeOptions.OptimalCycleTime) {
                    // The objective text is picked by the network's Performance_measure through a
                    // resource key ending in its name.
                    str += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure.ToString()));
                } else {
                    str += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                }
            } else if (NetworkCCG.CoordinatedOption == 2) {
                // The whole group's option is read from the first sorted site's current sequence;
                // First() throws if the group has no sites.
                Output_sequence currentOutputSequence = NetworkCCG.SortedNetworkSites.First().SiteOutputset.CurrentOutputSequence;
                int progress = currentOutputSequence.Cycle_time_option;
                switch ((enumSICycleTimeOptions)progress) {
                    case enumSICycleTimeOptions.NotOptimised:
                    case enumSICycleTimeOptions.UserCycleTime:
                    case enumSICycleTimeOptions.StageOffsetGiven:
                        // The resource key is built from the numeric option, e.g. option value 3
                        // gives "dialogtextSequenceDataCycleTimeOption_3".
                        str = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + progress.ToString()));
                        break;
                    case enumSICycleTimeOptions.OptimalCycleTime:
                    case enumSICycleTimeOptions.MaxMinGreenTimes:
                        str = string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, "CCG " + TryFindResource("dialogtextSequenceDataCycleTimeOption_" + progress.ToString()), TryFindResource("reportOptimumCycleTimeObjective_" + NetworkCCG.Network.Performance_measure.ToString()));
                        break;
                }
                // Only this option adds a second line with the max green percent at one decimal,
                // e.g. 40 gives "40.0".
                if (progress == (int)enumSICycleTimeOptions.MaxMinGreenTimes) {
                    string green = "NULL";
                    green = currentOutputSequence.Max_green_percent.ToString("F1");
                    str = str + System.Environment.NewLine + string.Format(TryFindResource("reportHeaderOutputOptMaxGreenSettings") as string, green);
                }
            } else if (NetworkCCG.CoordinatedOption == (int)enumSignalCoordination.MSignal) {
                if (networkOut.Cycle_time_option == (int)enumSICycleTimeOptions.NotOptimised) {
                    str += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeProg") as string);
                } else if (networkOut.Cycle_time_option == (int)enumSICycleTimeOptions.OptimalCycleTime) {
                    str += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionOptimumStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeOpt"), TryFindResource("reportOptimumCycleTimeObjective_" + Network.Performance_measure.ToString()));
                } else {
                    str += string.Format(TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr") as string, TryFindResource("reportHeaderOutputSignalisedSiteCycleTimeOptionStr_NwCycleTimeUser") as string);
                }
            }
            // Empty when a group's CoordinatedOption is neither 1 nor 2, or when its option
            // matches no case above.
            return str;
        }

        /// <summary>
        /// Template string for coordination achieved status
        /// </summary>
        /// <param name="NetworkCCG">A NetworkCCG or null</param>
        /// <returns></returns>
        protected virtual string getCCGAnalysisMessage(NetworkCCG NetworkCCG) {
            NetworkOutput networkOut = Network.NetworkOutput;
            // A null group or missing network output gives an empty message instead of a partial
            // header.
            if (NetworkCCG != null && networkOut != null) {
                // Builds the control-type label (SIGCALC method, then PENNI units, else fixed
                // time), adds the coordinated or isolated suffix, fills in the network cycle time,
                // appends the cycle time option text, then the group ID and name on a new line.
                return string.Format(TryFindResource("reportHeaderOutputCCGCycleTime") as string, NetworkCCG.Signal_analysis_method == enumSISignalAnalysisMethods.SIGCALC ? NetworkCCG.IsEffectiveCoordinated ? (TryFindResource("enumTextSignalControlType_1") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString() : (TryFindResource("enumTextSignalControlType_1") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString() : NetworkCCG.SortedNetworkSites.First().Site.Units == (int)enumSISignalUnitTypes.PENNI ? NetworkCCG.IsEffectiveCoordinated ? (TryFindResource("reportHeaderSignalControlPretimed") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString() : (TryFindResource("reportHeaderSignalControlPretimed") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString() : NetworkCCG.IsEffectiveCoordinated ? (TryFindResource("reportHeaderSignalControlFixedTime") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Coord")?.ToString() : (TryFindResource("reportHeaderSignalControlFixedTime") as string) + TryFindResource("reportHeaderOutputSignalisedSite_Iso")?.ToString(), networkOut.NetworkCycleTime) + getCycleTimeOptionStr(NetworkCCG) + System.Environment.NewLine + string.Format(TryFindResource("reportHeaderSiteNetworkCCG") as string, NetworkCCG.NetworkCCGID, NetworkCCG.Name);
            }
            return string.Empty;
        }
    }
}
