/*
 * Builds a report comparing the inputs of two networks and rebuilds it whenever either network is
 * swapped, renamed or has changes submitted. Each network property change moves the event
 * subscriptions from the old network to the new one and then starts a rebuild. A rebuild hands its
 * work back to the application dispatcher and shows a main-window status while
 * CreateDocumentContent fills the header and then the comparison tables in a fixed order.
 * Quick-input submissions do not rebuild the report; they only remove that network's input tab
 * items.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Reports
{
    public partial class NetworkInputComparison : BaseNetwork2FlowDocument
    {
        /// <summary>
        /// These display strings are reloaded from resources on every build, before any table is
        /// populated.
        /// </summary>
        private string _valueNAStr = null;
        private string _valueNone = null;
        private string _valueTrueStr = null;
        private string _valueFalseStr = null;
        /// <summary>
        /// These hold the two networks as they were when the tables were last built. They are
        /// assigned only once both networks are non-null and before the drive-rule check.
        /// </summary>
        private Network _Network1 = null;
        private Network _Network2 = null;
        /// <summary>
        /// Derived from _compareOption on each build, so a changed CompareOption takes effect at
        /// the next rebuild.
        /// </summary>
        private bool _compareUnderlyingModel = false;

        private int _compareOption = 0;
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

        protected override void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.NetworkPropertyChanged(args);

            // Handlers are detached from the previous network so that its later events no longer
            // rebuild this report.
            if (args.OldValue != null)
            {
                Network network = args.OldValue as Network;

                network.ChangesSubmitted -= Network_ChangesSubmitted;
                network.QuickInputChangesSubmitted -= Network_QuickInputChangesSubmitted;
                network.NameChanged -= Network_NameChanged;
            }

            // When the network is cleared, it keeps no subscriptions and no rebuild is started.
            if (Network == null)
            {
                return;
            }

            Network.ChangesSubmitted += Network_ChangesSubmitted;
            Network.QuickInputChangesSubmitted += Network_QuickInputChangesSubmitted;
            Network.NameChanged += Network_NameChanged;

            CreateDocumentContentInBackground();
        }

        protected override void Network2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.Network2PropertyChanged(args);

            if (args.OldValue != null)
            {
                Network network = args.OldValue as Network;

                network.ChangesSubmitted -= Network2_ChangesSubmitted;
                network.QuickInputChangesSubmitted -= Network2_QuickInputChangesSubmitted;
                network.NameChanged -= Network2_NameChanged;
            }

            if (Network2 == null)
            {
                return;
            }

            Network2.ChangesSubmitted += Network2_ChangesSubmitted;
            Network2.QuickInputChangesSubmitted += Network2_QuickInputChangesSubmitted;
            Network2.NameChanged += Network2_NameChanged;

            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// The new thread only posts work back to the application dispatcher with synchronous
        /// Invoke calls, so CreateDocumentContent itself still runs on the UI thread. The thread
        /// does not wait for that work to finish.
        /// </summary>
        private void CreateDocumentContentInBackground()
        {
            new System.Threading.Thread(() =>
            {
                // Setting the status in a separate Invoke lets it be applied at Render priority
                // before the longer build call is queued.
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(delegate
                {
                    MainWindow window = Application.Current.MainWindow as MainWindow;
                    if (window != null)
                    {
                        window.ApplicationStatus = 19;
                        window.ApplicationStatusText = TryFindResource("reportInputComparisonGenerating") as string;
                    }
                }));
                Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Render, new Action(delegate
                {
                    try
                    {
                        CreateDocumentContent();
                    }
                    finally
                    {
                        // Resetting the status in finally clears the generating state even when
                        // building the content throws.
                        MainWindow window = Application.Current.MainWindow as MainWindow;
                        if (window != null)
                        {
                            window.ApplicationStatus = 0;
                        }
                    }
                }
                ));
            })
            { Priority = System.Threading.ThreadPriority.Normal }.Start();
        }

        private void Network_NameChanged(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        private void Network_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Only the input tab items of the network that raised the event are removed. The report
        /// content is left unchanged.
        /// </summary>
        private void Network_QuickInputChangesSubmitted(object sender, EventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).TabItemsManager.RemoveNetworkInputTabItems(Network);
        }

        private void Network2_NameChanged(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        private void Network2_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        private void Network2_QuickInputChangesSubmitted(object sender, EventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).TabItemsManager.RemoveNetworkInputTabItems(Network2);
        }

        public override void updateLicenceCategoryTitle()
        {
            //Add licence category title to report
            AddLicenceCategoryTitle(FindName("txtBlockLicenseCategory") as TextBlock);
        }

        protected override void CreateDocumentContent()
        {
            updateLicenceCategoryTitle();

            string programName = TryFindResource("dialogtextProgram") as string;
            DateTime now = DateTime.Now;
            (FindName("runTimestamp") as Run).Text = string.Format(TryFindResource("reportFooterCreated") as string, now.ToLongDateString() + " " + now.ToLongTimeString());
            // The project path line is filled only when the Run exists and both networks are set.
            Run r = FindName("runProjectFileName") as Run;

            if (r != null && Network != null && Network2 != null)
            {
                string inputFile = Network.Project.OriginalProjectFileFullPath;

                // A second path is appended only when Network2 belongs to a different, non-null
                // project. For example, projects with paths P and Q give "P; Q", while a shared
                // project gives just "P".
                if (Network2.Project != null && Network2.Project != Network.Project)
                {
                    inputFile = inputFile + "; " + Network2.Project.OriginalProjectFileFullPath;
                }

                r.Text = inputFile;
            }

            // Strings and the compare flag are set before the null check below, so they are
            // refreshed even when no tables are built.
            _valueNAStr = TryFindResource("reportValueNA") as string;
            _valueNone = TryFindResource("reportValueNone") as string;
            _valueTrueStr = TryFindResource("boolTextYesNo_true") as string;
            _valueFalseStr = TryFindResource("boolTextYesNo_false") as string;
            // Any non-zero option turns on the underlying-model comparison. For example, 0 gives
            // false and 2 gives true.
            _compareUnderlyingModel = _compareOption == 0 ? false : true;

            // The licence title, timestamp and project paths are already updated, so a missing
            // network still leaves a refreshed header.
            if (Network == null || Network2 == null)
            {
                return;
            }

            _Network1 = Network;
            _Network2 = Network2;

            // A drive-rule mismatch shows a message and stops before any table is populated.
            if (_Network1.DriveOnLeft != _Network2.DriveOnLeft)
            {
                MessageBox.Show("Network A and Network B do not have the same Drive Rule.");
                return;
            }

            // Differing units do not stop the comparison; they only make the unit notice visible.
            if (_Network1.Units != _Network2.Units)
            {
                (FindName("UnitContainer") as RichTextBox).Visibility = Visibility.Visible;
            }

            // Create a table displaying comparison from networks model
            populateNetworkSiteSettingsTable();
            // The tables are populated one after another in this order on the UI thread. Each one
            // can read the cached strings, the two network fields and the compare flag set above.
            populateNetworkDataTable();
            populateNetworkParametersOverrideSiteDataTable();
            populateNetworkSettingsTable();
            populateNetworkPropertiesTable();
            populateVolumeNetworkScenariosTable();
            populateVolumeNetworkScenarioForSiteScenariosTable();
            populateNetworkCCGSTable();
            populateSequenceDataTable();
            populatePhasingTable();
            populatePhaseMovementTable();
            populatePhaseMovementTimingDataTable();
            populateNetworkTimingDataTable();
            populateNetworkTimingCoordinationTable();
            populateSignalOffsetsTable();
            populateAnalysisTable();
            populateNetworkRoutesTable();
            populateAssignVolumeBinTable();
            populateAssignParametersTable();
            populateAssignFixedTripTable();
            populateAssignScenarioTable();
        }
    }
}
