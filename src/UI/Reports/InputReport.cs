/*
 * Keeps this report in step with the bound Site and rebuilds its content when that site changes.
 * When the Site property changes, handlers are removed from the old site and attached to the new
 * one, and a first build starts. Submitted changes and name changes trigger a rebuild, quick-input
 * submissions close the site's input tabs, and a change of volume entry method refills only the
 * volumes table. Each rebuild is queued from a worker thread onto the UI dispatcher, wrapped in
 * main-window status updates.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Reports
{
    public partial class InputReport : BaseSiteFlowDocument
    {
        #region User interface

        private string _valueNone;

        /// <summary>
        /// Refills the volumes table only while a site is bound.
        /// </summary>
        private void UserSettingsManagerNew_VolumeEntryMethodChanged(object sender, EventArgs e)
        {
            if (Site != null)
            {
                populateVolumesTable();
            }
        }

        protected override void SitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            base.SitePropertyChanged(args);

            // Detaches from the previous site so its events stop rebuilding this report; the
            // settings handler is removed here and added again below, leaving one subscription
            // after a site swap.
            if (args.OldValue != null)
            {
                UserSettingsManager.VolumeEntryMethodChanged -= UserSettingsManagerNew_VolumeEntryMethodChanged;
                var oldSite = args.OldValue as Site;
                oldSite.ChangesSubmitted -= Site_ChangesSubmitted;
                oldSite.QuickInputChangesSubmitted -= Site_QuickInputChangesSubmitted;
                oldSite.NameChanged -= Site_NameChanged;

                if (oldSite.SelectedSiteScenario != null)
                {
                    // Mirrors the attach branch below: only non-simple volume types had the first
                    // bin's VolumeBin subscribed. The first bin is dereferenced, so such scenarios
                    // need at least one bin.
                    if (oldSite.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.EntrySimple)
                    {
                        oldSite.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin.ChangesSubmitted -= Site_ChangesSubmitted;
                    }
                }
            }

            if (Site != null)
            {
                // Movement control data is reset only when it is not yet initiated, before the
                // first build for this site.
                if (!Site.IsMovControlDataInitiated)
                {
                    Site.ResetMovControlData();
                }

                UserSettingsManager.VolumeEntryMethodChanged += UserSettingsManagerNew_VolumeEntryMethodChanged;
                Site.ChangesSubmitted += Site_ChangesSubmitted;
                Site.QuickInputChangesSubmitted += Site_QuickInputChangesSubmitted;
                Site.NameChanged += Site_NameChanged;

                if (Site.SelectedSiteScenario != null)
                {
                    if (Site.SelectedSiteScenario.VolumeType != enumSISiteScenarioVolumeTypes.EntrySimple)
                    {
                        // The bin is kept in SiteVolumeBin so that its submitted changes also
                        // trigger a rebuild.
                        SiteVolumeBin = Site.SelectedSiteScenario.ScenarioVolumeBins.FirstOrDefault().VolumeBin;
                        SiteVolumeBin.ChangesSubmitted += Site_ChangesSubmitted;
                    }
                }

                CreateDocumentContentInBackground();
            }
        }

        #endregion



        #region Content Preparation

        private void CreateDocumentContentInBackground()
        {
            // The worker thread only queues work. Both Invoke calls run on the UI thread and block
            // until done, so the Generating status is set before the build starts.
            Thread tC = new Thread(delegate ()
            {
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render,
                    (ThreadStart)delegate
                    {
                        MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                        if (mainWindow != null)
                        {
                            mainWindow.ApplicationStatus = (int)enumApplicationStatus.Generating;
                            mainWindow.ApplicationStatusText = TryFindResource("reportInputGenerating") as string;
                        }
                    });
                // The separate second Invoke gives the dispatcher a chance to process other
                // pending work, such as rendering the new status, before the build.
                Application.Current.Dispatcher.Invoke(DispatcherPriority.Render,
                    (ThreadStart)delegate
                    {
                        try
                        {
                            CreateDocumentContent();
                        }
                        finally
                        {
                            // The finally block sets the status back to Ready even if
                            // CreateDocumentContent throws.
                            MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                            if (mainWindow != null)
                            {
                                mainWindow.ApplicationStatus = (int)enumApplicationStatus.Ready;
                            }
                        }
                    });
            })
            { Priority = ThreadPriority.Normal };
            tC.Start();
        }

        #endregion



        #region Events

        private void Site_ChangesSubmitted(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        /// <summary>
        /// Closes this site's input tabs instead of rebuilding; this requires the main window to be
        /// a MainWindow.
        /// </summary>
        private void Site_QuickInputChangesSubmitted(object sender, EventArgs e)
        {
            (Application.Current.MainWindow as MainWindow).TabItemsManager.RemoveSiteInputTabItems(Site);
        }

        private void Site_NameChanged(object sender, EventArgs e)
        {
            CreateDocumentContentInBackground();
        }

        #endregion



        #region Date and time, licence

        /// <summary>
        /// Fills the licence category text block, which is looked up by name in the document's
        /// markup.
        /// </summary>
        public override void updateLicenceCategoryTitle()
        {
            AddLicenceCategoryTitle((TextBlock)FindName("txtBlockLicenseCategory"));
        }
        #endregion
    }
}
