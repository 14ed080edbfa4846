using System;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Threading;
using AlroVex.SI.Data;
using AlroVex.SI.Licensing;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Class for a network-site tab that bases its output on a given site.
    /// </summary>
    public class NetworkSite_SiteOutputBasedTabItem : NetworkOutputBasedTabItem
    {
        public static readonly DependencyProperty NetworkSiteProperty =
            DependencyProperty.Register("NetworkSite", typeof(NetworkSite), typeof(NetworkSite_SiteOutputBasedTabItem), new UIPropertyMetadata(null,
                (s, e) => ((NetworkSite_SiteOutputBasedTabItem)s).NetworkSitePropertyChanged(e)));

        public static readonly DependencyProperty SiteProperty =
            DependencyProperty.Register("Site", typeof(Site), typeof(NetworkSite_SiteOutputBasedTabItem), new UIPropertyMetadata(null,
                (s, e) => ((NetworkSite_SiteOutputBasedTabItem)s).SitePropertyChanged(e)));

        public static readonly DependencyProperty IsNetworkSiteFirstProperty =
            DependencyProperty.Register("IsNetworkSiteFirst", typeof(bool?), typeof(NetworkSite_SiteOutputBasedTabItem), new UIPropertyMetadata(null,
                (s, e) => ((NetworkSite_SiteOutputBasedTabItem)s).IsNetworkSiteFirstPropertyChanged(e)));

        /// <summary>
        /// Get or set the selected network-site of this tab.
        /// </summary>
        public NetworkSite NetworkSite
        {
            get { return (NetworkSite)GetValue(NetworkSiteProperty); }
            set { SetValue(NetworkSiteProperty, value); }
        }

        /// <summary>
        /// Get or set the selected site of the network-site of this tab.
        /// </summary>
        public Site Site
        {
            get { return (Site)GetValue(SiteProperty); }
            set { SetValue(SiteProperty, value); }
        }

        /// <summary>
        /// Whether this tab compares this network site with this site.
        /// </summary>
        public bool NetworkSitesMatch(NetworkSite networkSite, Site site) => NetworkSite == networkSite && Site == site;

        public bool? IsNetworkSiteFirst
        {
            get { return (bool?)GetValue(IsNetworkSiteFirstProperty); }
            set { SetValue(IsNetworkSiteFirstProperty, value); }
        }

        /// <summary>
        /// Reacts to changes in the 'NetworkSite' property.
        /// </summary>
        protected virtual void NetworkSitePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            if (NetworkSite == null)
            {
                this.Network = null;
                return;
            }

            SetProjectDB();

            // When the new network-site has no Network, the previous Network value is kept.
            if (NetworkSite.Network != null)
            {
                this.Network = NetworkSite.Network;
            }

            UpdateHeader();
        }

        /// <summary>
        /// Reacts to changes in the 'Site' property.
        /// </summary>
        /// <param name="args"></param>
        protected virtual void SitePropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // The handler is removed from the old site before any other step, so a site that is
            // swapped out stops driving this tab's report and a site set again never gets a second
            // handler.
            if (args.OldValue is Site site) { site.OutputsetChanged -= Site_OutputsetChanged; }

            // When Site becomes null, the report is not cleared or refilled and keeps its last
            // content.
            if (Site != null)
            {
                SetProjectDB();
                UpdateHeader();
                PopulateReport();
                Site.OutputsetChanged += Site_OutputsetChanged;
            }
        }

        /// <summary>
        /// If something changes on the selected site, the tab must update its report.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected virtual void Site_OutputsetChanged(object sender, EventArgs e)
        {
            try
            {
                // Can get called on a different thread, so invoke
                Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                {
                    PopulateReport();
                }));
            }
            catch
            {
                // If any type of exception is caused by Dispatcher.Invoke then it doesn't matter
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // Setting this to null runs NetworkSitePropertyChanged, which also clears Network.
            NetworkSite = null;
            Network = null;
            // Setting this to null runs SitePropertyChanged with the old site as OldValue, which
            // removes the OutputsetChanged handler.
            Site = null;

            // The project DB of the site may be different to the project DB of the network. In such a case, we need to make sure we close that project too, because otherwise the database file may remain locked.
            if (_projectDB_NwS != null)
            {
                // Network and Site are cleared before this point, so the databases are closed once
                // nothing on the tab refers to them any more. The two fields still hold the closed
                // databases afterwards.
                CloseSIProjectDB(_projectDB_NwS);
            }

            if (_projectDB_S != null)
            {
                CloseSIProjectDB(_projectDB_S);
            }
        }

        private SIProjectDB _projectDB_NwS = null;
        private SIProjectDB _projectDB_S = null;

        /// <summary>
        /// Remember the project databases of the network and the site that are not the main window's project, so they can be closed on dispose.
        /// </summary>
        private void SetProjectDB()
        {
            // Both NetworkSite and Site are needed, so this runs from both change handlers and
            // only records the databases once the second of the two has been set.
            if (NetworkSite == null || Site == null)
            {
                return;
            }

            try
            {
                MainWindow mainWindow = System.Windows.Application.Current.MainWindow as MainWindow;
                if (mainWindow == null)
                {
                    return;
                }
                SIProjectDB oldDB_NwS = _projectDB_NwS, oldDB_S = _projectDB_S;

                // A database that is the main window's ProjectContext is never recorded, because
                // this tab must not close the open project.
                if (NetworkSite.Network != null
                    && NetworkSite.Network.Project != null
                    && !ReferenceEquals(NetworkSite.Network.Project.SIProjectDB, mainWindow.ProjectContext))
                {
                    _projectDB_NwS = NetworkSite.Network.Project.SIProjectDB;
                }
                else
                {
                    _projectDB_NwS = null;
                }

                // The site's database is not recorded when it is the network's database, so
                // Dispose never closes the same database twice.
                if (Site.Project != null
                    && !ReferenceEquals(Site.Project.SIProjectDB, _projectDB_NwS)
                    && !ReferenceEquals(Site.Project.SIProjectDB, mainWindow.ProjectContext))
                {
                    _projectDB_S = Site.Project.SIProjectDB;
                }
                else
                {
                    _projectDB_S = null;
                }

                // Release previously tracked databases that are no longer used by the network site or the site.
                if (oldDB_NwS != null && oldDB_NwS != _projectDB_NwS && oldDB_NwS != _projectDB_S) CloseSIProjectDB(oldDB_NwS);
                if (oldDB_S != null && oldDB_S != _projectDB_NwS && oldDB_S != _projectDB_S) CloseSIProjectDB(oldDB_S);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Close a SIProjectDB containing a temporary project.
        /// </summary>
        /// <param name="projectDB"></param>
        private void CloseSIProjectDB(SIProjectDB projectDB)
        {
            try
            {
                // The file name is read before Dispose so it is still available for the temp-file
                // deletion afterwards.
                string tempFile = projectDB.DatabaseFileName;
                // This has its own try so a failing Dispose does not stop the temp file from being
                // deleted.
                try { projectDB.Dispose(); } catch { }
                Classes.TempFilesManager.DeleteTransitoryTempFile(tempFile);
            }
            catch { }
        }

        protected virtual void IsNetworkSiteFirstPropertyChanged(System.Windows.DependencyPropertyChangedEventArgs args)
        {
            // A null value leaves the header and report as they are. UpdateHeader would do nothing
            // anyway without a value.
            if (IsNetworkSiteFirst.HasValue)
            {
                try
                {
                    // Can get called on a different thread, so invoke
                    Dispatcher.Invoke(DispatcherPriority.Normal, new Action(() =>
                    {
                        UpdateHeader();
                        PopulateReport();
                    }));
                }
                catch { }
            }
        }

        /// <summary>
        /// Update the tab label.
        /// </summary>
        internal override void UpdateHeader()
        {
            // The header is only rebuilt once all three values are set; until then the previous
            // header stays.
            if (NetworkSite != null && Site != null && IsNetworkSiteFirst.HasValue)
            {
                Header = new TabHeaderViewModel
                {
                    ShortTabName = TabName,
                    FullTabName = FullTabName,
                    Icon = TabItemBase.GetIcon(this),
                    McName = System.Windows.Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                    DataItem1 = IsNetworkSiteFirst.GetValueOrDefault() ? NetworkSite : Site,
                    DataItem2 = IsNetworkSiteFirst.GetValueOrDefault() ? Site : NetworkSite,
                    MultiDataItemTab = MultiDataItemReportType.MultiSite
                };
            }
        }

        /// <param name="oldHeader"></param>
        /// <param name="newHeader"></param>
        protected override void OnHeaderChanged(object oldHeader, object newHeader)
        {
            base.OnHeaderChanged(oldHeader, newHeader);
        }

        /// <summary>
        /// Check if a row in the report is for unlicensed text. If licensed, remove the row; otherwise make sure it is displayed at the top, before all other rows.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowgroup"></param>
        protected virtual void CheckUnlicensedTextVisibility(TableRow row, TableRowGroup rowgroup)
        {
            if (row == null || rowgroup == null)
            {
                return;
            }

            if (LicenseManagerSingleton.Instance.IsTrial)
            {
                if (!rowgroup.Rows.Contains(row))
                {
                    // Index 0 keeps the trial row above all other rows. The Contains check keeps
                    // it from being added twice when the report is refreshed.
                    rowgroup.Rows.Insert(0, row);
                }
            }
            else
            {
                rowgroup.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Check if a row in the report is for the site separate from the network, and if so whether it needs to be shown or removed.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowgroup"></param>
        protected virtual void CheckIsNetworkSiteFirst(TableRow row, TableRowGroup rowgroup)
        {
            if (row == null || rowgroup == null)
            {
                return;
            }

            // Null counts as false here, so the row is removed until the order is known.
            if (IsNetworkSiteFirst.GetValueOrDefault())
            {
                if (!rowgroup.Rows.Contains(row))
                {
                    // The row is appended at the end, after any trial row at the top.
                    rowgroup.Rows.Insert(rowgroup.Rows.Count, row);
                }
            }
            else
            {
                rowgroup.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Check if a row in the report is for the network separate from the site, and if so whether it needs to be shown or removed.
        /// </summary>
        /// <param name="row"></param>
        /// <param name="rowgroup"></param>
        protected virtual void CheckIsSiteFirst(TableRow row, TableRowGroup rowgroup)
        {
            if (row == null || rowgroup == null)
            {
                return;
            }

            // Null does not equal false, so when the order is unknown this row is removed as well.
            // Together with CheckIsNetworkSiteFirst, this hides both order rows while
            // IsNetworkSiteFirst is null.
            if (IsNetworkSiteFirst == false)
            {
                if (!rowgroup.Rows.Contains(row))
                {
                    rowgroup.Rows.Insert(rowgroup.Rows.Count, row);
                }
            }
            else
            {
                rowgroup.Rows.Remove(row);
            }
        }

        /// <summary>
        /// The value builds a key such as "enumLOS_3". If no resource has that key, the result is
        /// null.
        /// </summary>
        protected string LOStoStr_Site(int los) 
            => TryFindResource(string.Format("enumLOS_{0}", los)) as string;
    }
}
