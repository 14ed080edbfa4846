/*
 * Holds a tab that compares two networks and keeps open the project databases behind them, closing
 * each one once neither network uses it. Setting either network property rebuilds the header and
 * recalculates which databases are tracked, but both steps do nothing until both networks are set.
 * A database equal to the main window's project context is never tracked, and a database shared by
 * both networks is tracked only once. Dispose clears both networks and closes whatever is still
 * tracked.
 */
using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Windows;

namespace AlroVex.SI.UI.Controls
{
    public class TwoNetworkBasedTabItem : TabItemBase
    {
        /// <summary>
        /// Each property's change callback forwards to a virtual handler, so subclasses can extend
        /// the reaction to a new network.
        /// </summary>
        public static readonly DependencyProperty NetworkProperty = DependencyProperty.Register("Network", typeof(Network), typeof(TwoNetworkBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((TwoNetworkBasedTabItem)s).NetworkPropertyChanged(e)));
        public static readonly DependencyProperty Network2Property = DependencyProperty.Register("Network2", typeof(Network), typeof(TwoNetworkBasedTabItem), new UIPropertyMetadata(null, (s, e) => ((TwoNetworkBasedTabItem)s).Network2PropertyChanged(e)));

        public Network Network { get => (Network)GetValue(NetworkProperty); set => SetValue(NetworkProperty, value); }

        public Network Network2 { get => (Network)GetValue(Network2Property); set => SetValue(Network2Property, value); }

        /// <summary>
        /// Databases this tab closes itself; null when the network's database is the main one or is
        /// already held in the other field.
        /// </summary>
        private SIProjectDB _projectDB1;
        private SIProjectDB _projectDB2;

        /// <summary>
        /// Dispose tabitem
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            // Clearing the properties runs SetProjectDB, which returns early on a null network, so
            // the fields keep their values and are closed below.
            Network = null;
            Network2 = null;

            if (_projectDB1 != null) CloseSIProjectDB(_projectDB1);
            if (_projectDB2 != null) CloseSIProjectDB(_projectDB2);
        }

        private void SetProjectDB()
        {
            if (Network == null || Network2 == null) return;

            try
            {
                MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                if (mainWindow == null) return;
                SIProjectDB oldDB1 = _projectDB1;
                SIProjectDB oldDB2 = _projectDB2;

                if (Network.Project != null && Network.Project.SIProjectDB != mainWindow.ProjectContext) //skip if it's the main network
                {
                    _projectDB1 = Network.Project.SIProjectDB;
                }
                else
                {
                    _projectDB1 = null;
                }

                // Comparing with _projectDB1 stops one shared database from being tracked, and
                // later closed, twice.
                if (Network2.Project != null && Network2.Project.SIProjectDB != _projectDB1 && Network2.Project.SIProjectDB != mainWindow.ProjectContext) //skip if it's the main network
                {
                    _projectDB2 = Network2.Project.SIProjectDB;
                }
                else
                {
                    _projectDB2 = null;
                }

                // Release previously tracked databases that are no longer used by either network.
                if (oldDB1 != null && oldDB1 != _projectDB1 && oldDB1 != _projectDB2) CloseSIProjectDB(oldDB1);
                // Example: with old fields A and B and new fields B and null, A is closed and B is
                // kept because it is still tracked.
                if (oldDB2 != null && oldDB2 != _projectDB1 && oldDB2 != _projectDB2) CloseSIProjectDB(oldDB2);
            }
            catch { }
        }
        /// <summary>
        /// Close Project SIDB
        /// </summary>
        private void CloseSIProjectDB(SIProjectDB projectDB)
        {
            string file;
            try
            {
                // The file name is read before the object is disposed, so the file can be passed
                // on for deletion afterwards.
                file = projectDB.DatabaseFileName;
                try
                {
                    projectDB.Dispose();
                }
                catch { }

                TempFilesManager.DeleteTransitoryTempFile(file);
            }
            catch { }
        }

        protected virtual void NetworkPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
            SetProjectDB();
        }

        protected virtual void Network2PropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
            SetProjectDB();
        }

        internal override void UpdateHeader()
        {
            // The header needs both networks, so it is built only once both are set.
            if (Network2 == null) return;
            if (Network == null) return;

            Header = new TabHeaderViewModel()
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = GetIcon(this),
                McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                DataItem1 = Network,
                DataItem2 = Network2,
                IsNetworkRoutesReport = this is UI.TabItems.Network.NetworkRouteOutputComparisonTabItem,
                MultiDataItemTab = MultiDataItemReportType.MultiNetwork
            };
        }
    }
}
