/*
 * Builds a flow-document report comparing the inputs of two sites, held in the inherited Site and
 * Site2 properties. When either property changes, the handlers detach events from the site being
 * replaced, attach to the new one and rebuild the document. Later name changes or submitted edits
 * on either site rebuild it again. Quick-input submissions instead close that site's input tabs in
 * the main window. Each rebuild runs on the UI thread through the dispatcher, with the main
 * window's status showing progress.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Data;
using AlroVex.SI.UI.Windows;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputComparison : BaseSite2FlowDocument
    {
        private string _valueNAStr;
        private string _valueNone;
        private string _valueYellow;
        private string _valueGreen;
        private string _valueTrueStr;
        private string _valueFalseStr;

        // In the model comparisons CreateRowWithProperties shows these inputs as n/a where site A
        // lacks them and as the model's default where the defaults site does (NAList), and passes
        // IgnoredList's through unchanged.
        private List<string> NAList = new List<string> { "Length", "Free_queue", "Is_uturn_before_intersection",
            "Is_uturn_before_intersection_excluded_from_signal_analysis", "Is_hcm6_extended_applied", "Rou_fhwa_2000_urban_compact_applied",
            "Is_satn_flow_estimation_applied", "Is_sliplane_excluded_from_signal_analysis", "Is_sliplane_included_in_entry_lane_count",
            "Approach_speed", "Exit_speed", "End_departures", "Exit_flow_effect", "Minimum_departures", "Percent_opposed_by_nearest",
            "Opposing_ped_effect_option_signals", "Opposing_ped_effect_start_loss", "Opposing_ped_effect_option", "Merge_type",
            "Percent_opposing_shortlane", "Percent_opposing_mergelane", "Zebra_ped_minimum_departures", "Critical_gap", "Followup_headway",
            "Queue_space", "Vehicle_length", "Is_walk_time_extended", "Is_high_priority", "Minimum_walk_time", "Minimum_clearance_time",
            "Walking_speed", "Opposing_ped_factor", "Occupancy", "Crossing_speed", "Early_cutoff", "Late_release", "Start_loss", "End_gain",
            "Gap_acceptance_factor", "Opposing_veh_factor", "Approach_distance", "Exit_distance", "Saturation_flow_rate",
            "Volume", "Peak_flow_factor", "Flow_scale", "Growth_rate" };
        private List<string> ProgramList;
        private List<string> IgnoredList = new List<string> { "Slip_control_type" };

        private Site _site1;
        private Site _site2;
        private bool _compareUnderlyingModel;

        private int _compareOption;
        /// <summary>
        /// The setter only stores the value, so changing it does not rebuild the document; a
        /// rebuild waits for the next site change or event.
        /// </summary>
        public int CompareOption 
        { 
            get
            {
                return _compareOption;
            }
            
            set
            {
                _compareOption = value;
            }
        }

        /// <summary>
        /// Runs when the inherited Site property is replaced, including being set to or from null.
        /// </summary>
        protected override void SitePropertyChanged([NotNull] DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // The handlers must come off the replaced site, or its later edits would keep
            // rebuilding this report after it is no longer shown.
            if (args.OldValue != null)
            {
                Site site = (Site)args.OldValue;
                site.ChangesSubmitted -= Site_ChangesSubmitted;
                site.QuickInputChangesSubmitted -= Site_QuickInputChangesSubmitted;
                site.NameChanged -= Site_NameChanged;
            }          

            // With no site there is nothing to hook or rebuild; the old handlers have already been
            // removed above.
            if (Site == null)
            {
                return;
            }

            // Initialises the site's movement control data once, before the report content is
            // generated from it.
            if (!Site.IsMovControlDataInitiated)
            {
                Site.ResetMovControlData();
            }

            // Subscribes after any old handlers are removed, so setting the same site again leaves
            // one subscription of each handler, not two.
            Site.ChangesSubmitted += Site_ChangesSubmitted;
            Site.QuickInputChangesSubmitted += Site_QuickInputChangesSubmitted;
            Site.NameChanged += Site_NameChanged;

            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Same sequence as SitePropertyChanged, for the second site and its own set of handlers.
        /// </summary>
        protected override void Site2PropertyChanged([NotNull] DependencyPropertyChangedEventArgs args)
        {
            base.Site2PropertyChanged(args);

            if (args.OldValue != null)
            {
                Site site = (Site)args.OldValue;
                site.ChangesSubmitted -= Site2_ChangesSubmitted;
                site.QuickInputChangesSubmitted -= Site2_QuickInputChangesSubmitted;
                site.NameChanged -= Site2_NameChanged;
            }

            if (Site2 == null)
            {
                return;
            }

            if (!Site2.IsMovControlDataInitiated)
            {
                Site2.ResetMovControlData();
            }

            Site2.ChangesSubmitted += Site2_ChangesSubmitted;
            Site2.QuickInputChangesSubmitted += Site2_QuickInputChangesSubmitted;
            Site2.NameChanged += Site2_NameChanged;

            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// The new thread does no report work itself. It queues two synchronous Invoke calls at
        /// Render priority, so CreateDocumentContent runs on the UI thread. The thread ends once
        /// both calls have returned. Each trigger starts its own thread and its own full rebuild.
        /// </summary>
        void CreateDocumentContentInBackground()
        {            
            new Thread(() =>
            {
                // Provide feedback to user that site is being compared...
                Application.Current.Dispatcher.Invoke(() =>
                {
                    // The status is set in its own Invoke call, so it is already applied before
                    // the second call starts building the document.
                    if (Application.Current.MainWindow is MainWindow mainWindow)
                    {
                        mainWindow.ApplicationStatus = (int)enumApplicationStatus.Generating;
                        mainWindow.ApplicationStatusText = TryFindResource("reportInputComparisonGenerating") as string;
                    }
                }, DispatcherPriority.Render);

                Application.Current.Dispatcher.Invoke(() =>
                {
                    try
                    {
                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Placed in finally, so the status returns to Ready even if
                        // CreateDocumentContent throws. The status text set above is not changed
                        // here.
                        if (Application.Current.MainWindow is MainWindow mainWindow)
                        {
                            mainWindow.ApplicationStatus = (int)enumApplicationStatus.Ready;
                        }
                    }
                }, DispatcherPriority.Render);

            })
                { Priority = ThreadPriority.Normal }.Start();
        }

        void Site_NameChanged(object sender, System.EventArgs e) => CreateDocumentContentInBackground();
        void Site_ChangesSubmitted(object sender, System.EventArgs e) => CreateDocumentContentInBackground();

        /// <summary>
        /// A quick-input submission does not rebuild the report; it removes the input tab items for
        /// this site from the main window's tab manager.
        /// </summary>
        void Site_QuickInputChangesSubmitted(object sender, System.EventArgs e) => (Application.Current.MainWindow as MainWindow).TabItemsManager.RemoveSiteInputTabItems(Site);       
        void Site2_NameChanged(object sender, System.EventArgs e) => CreateDocumentContentInBackground();
        void Site2_ChangesSubmitted(object sender, System.EventArgs e) => CreateDocumentContentInBackground();
        void Site2_QuickInputChangesSubmitted(object sender, System.EventArgs e) => (Application.Current.MainWindow as MainWindow).TabItemsManager.RemoveSiteInputTabItems(Site2);

        /// <summary>
        /// Looks up the TextBlock named txtBlockLicenseCategory in this document's markup and
        /// passes it to the inherited AddLicenceCategoryTitle.
        /// </summary>
        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
        }
    }
}
