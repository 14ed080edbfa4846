/*
 * A tab item that compares two Route values, held as dependency properties, and keeps track of the
 * project databases they use. A change to either route rebuilds the tab header and recomputes
 * which SIProjectDB instances the tab tracks. Databases equal to the main window's ProjectContext
 * are not tracked. A database shared by both routes is tracked once, in the first slot. Databases
 * that stop being tracked, and all tracked ones at Dispose, are disposed and their database file
 * is passed to TempFilesManager for deletion.
 */
#region Using directives

using System.Windows;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;

#endregion

namespace AlroVex.SI.UI.Controls
{
    //============================
    public class TwoRouteBasedTabItem : TabItemBase
    //============================
    {
        #region Dependency properties
        //===========================

        public static readonly DependencyProperty RouteProperty = DependencyProperty.Register
        (
            "Route",
            typeof(Route),
            typeof(TwoRouteBasedTabItem),
            new UIPropertyMetadata(null, (s, e) => ((TwoRouteBasedTabItem)s).RoutePropertyChanged(e))
        );

        public Route Route
        {
            get => (Route)GetValue(RouteProperty);
            // Setting through SetValue fires the registered callback, so any assignment, including
            // null, runs RoutePropertyChanged.
            set => SetValue(RouteProperty, value);
        }


        public static readonly DependencyProperty Route2Property = DependencyProperty.Register
        (
            "Route2",
            typeof(Route),
            typeof(TwoRouteBasedTabItem),
            new UIPropertyMetadata(null, (s, e) => ((TwoRouteBasedTabItem)s).Route2PropertyChanged(e))
        );

        public Route Route2
        {
            get => (Route)GetValue(Route2Property);
            set => SetValue(Route2Property, value);
        }

        /// <summary>
        /// Whether this tab compares these two routes, in this order.
        /// </summary>
        public bool RoutesMatch(Route route1, Route route2) => Route == route1 && Route2 == route2;


        #endregion

        //==========
        // FIELDS

        private SIProjectDB _projectDB1, _projectDB2;

        //========================
        public override void Dispose()
        //========================
        {
            base.Dispose();

            // Setting each route to null runs SetProjectDB, which returns at once on a null route,
            // so the tracked fields are left as they were for the explicit closes below.
            Route = null;
            Route2 = null;

            if (_projectDB1 != null)
                CloseSIProjectDB(_projectDB1);

            if (_projectDB2 != null)
                CloseSIProjectDB(_projectDB2);
        }

        //======================
        private void SetProjectDB()
        //======================
        {
            // Both routes are needed before ownership is decided; until then the previous tracking
            // is left as it is.
            if (Route == null)
                return;

            if (Route2 == null)
                return;

            try
            {
                var window = Application.Current.MainWindow as AlroVex.SI.UI.Windows.MainWindow;

                // With no main window of the expected type, the ProjectContext cannot be compared,
                // so nothing changes.
                if (window == null)
                    return;

                // The old values are kept so that, once both slots are reassigned, databases no
                // longer referenced can be found and released.
                SIProjectDB oldDB1 = _projectDB1, oldDB2 = _projectDB2;

                if (Route.Network != null && Route.Network.Project != null)
                {
                    if (Route.Network.Project.SIProjectDB == window.ProjectContext)
                        _projectDB1 = null;
                    else
                        _projectDB1 = Route.Network.Project.SIProjectDB;
                }
                else
                    _projectDB1 = null;


                if (Route2.Network != null && Route2.Network.Project != null)
                {
                    // If both routes use database X (not the context), slot 1 holds X and slot 2
                    // is null, so X is later closed only once.
                    if (Route2.Network.Project.SIProjectDB == window.ProjectContext)
                        _projectDB2 = null;
                    else if (Route2.Network.Project.SIProjectDB == _projectDB1)
                        _projectDB2 = null;
                    else
                        _projectDB2 = Route2.Network.Project.SIProjectDB;
                }
                else
                    _projectDB2 = null;

                // Release previously tracked databases that are no longer used by either route.
                if (oldDB1 != null && oldDB1 != _projectDB1 && oldDB1 != _projectDB2) CloseSIProjectDB(oldDB1);
                // For example, if the second route moves from database Y to the main context, Y is
                // in neither new slot and is closed here.
                if (oldDB2 != null && oldDB2 != _projectDB1 && oldDB2 != _projectDB2) CloseSIProjectDB(oldDB2);
            }
            catch {}
        }

        //=====================================
        private void CloseSIProjectDB(SIProjectDB projectDB)
        //=====================================
        {
            // The outer catch stops a failure here from leaving Dispose or SetProjectDB part way
            // through.
            try
            {
                // The file name is read before disposal so the deletion below uses the name taken
                // from the live object.
                string databaseFileName = projectDB.DatabaseFileName;

                // The inner catch lets the temp file deletion still run when Dispose throws.
                try
                {
                    projectDB.Dispose();
                }
                catch { }

                TempFilesManager.DeleteTransitoryTempFile(databaseFileName);
            }
            catch { }
        }

        //==================
        // Dependency events

        //==================================================
        protected virtual void RoutePropertyChanged
        //==================================================
            (DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
            // This runs on every change of either route, so releasing databases also happens when
            // a route is replaced.
            SetProjectDB();
        }

        //==================================================
        protected virtual void Route2PropertyChanged
        //==================================================
            (DependencyPropertyChangedEventArgs args)
        {
            UpdateHeader();
            SetProjectDB();
        }

        //================================
        internal override void UpdateHeader()
        //================================
        {
            // Until both routes are set, the existing header is kept.
            if (Route2 == null) return;
            if (Route == null) return;

            // Both routes go into the header as its two data items, marked as a multi-route tab.
            Header = new TabHeaderViewModel
            {
                ShortTabName = TabName,
                FullTabName = FullTabName,
                Icon = GetIcon(this),
                McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                DataItem1 = Route,
                DataItem2 = Route2,
                MultiDataItemTab = MultiDataItemReportType.MultiRoute
            };
        }
    }
}
