/*
 * Defines routed commands for creating, deleting, cloning, importing and reordering fixed route
 * datasets and routes. It also registers a dependency property holding per-movement-class flags,
 * and declares a nested route-selection item that raises change notifications around its property
 * setters. DisplayOrHideAllMCs makes two passes over the route items kept in the second column of
 * a DataView's table. The first pass counts the enabled items and how many of them show movement
 * classes. The second pass gives every enabled item the same show or hide value.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Input;

namespace AlroVex.SI.UI.Windows
{
    public partial class AssignFixedRouteVolumeBinDialog : MasterVolumeStoreBasedDialog
    {
        #region Public Class DataItemRouteSelection
        public partial class DataItemRouteSelection : INotifyPropertyChanging, INotifyPropertyChanged
        {
            /// <summary>
            /// Typed as object, so any route representation can be stored here; the setter brackets
            /// the assignment with changing and changed notifications.
            /// </summary>
            private object fixedRoute;
            private string content;
            /// <summary>
            /// These grid position values are public fields, not properties, so writing to them
            /// raises no notification.
            /// </summary>
            public int RouteItemRowNumber = 0;
            public int RouteItemColumnNumber = 0;
            public int RouteItemMaxRowNumber = 0;
            public int RouteItemLastRowInRouteNumber = 0;
            /// <summary>
            /// Assigning this public field directly skips the notifications that the IsEnabled
            /// setter raises.
            /// </summary>
            public bool isEnabled = false;
            private bool isSelected = false;
            private bool isMCsShown = false;           

            public string Content
            {
                get { return this.content; }
                set
                {
                    // The changing notification is sent before the assignment, so handlers can
                    // still read the old value. The changed notification is sent after it, so they
                    // see the new one.
                    this.SendPropertyChanging();
                    this.content = value;
                    this.SendPropertyChanged("content");                        
                }
            }

            public object FixedRoute
            {
                get { return fixedRoute; }
                set
                {
                    this.SendPropertyChanging();
                    this.fixedRoute = value;
                    this.SendPropertyChanged("FixedRoute");                       
                }
            }

            public bool IsEnabled
            {
                get { return isEnabled; }
                set
                {
                    this.SendPropertyChanging();
                    this.isEnabled = value;
                    this.SendPropertyChanged("IsEnabled");
                }
            }

            /// <summary>
            /// A single static instance is shared by every item, so no new args object is allocated
            /// per notification.
            /// </summary>
            private static PropertyChangingEventArgs emptyChangingEventArgs =
                                                         new PropertyChangingEventArgs(String.Empty);

            /// <summary>
            /// These delegate fields hold the handlers subscribed to the changing and changed
            /// notifications.
            /// </summary>
            private PropertyChangingEventHandler propertyChangingHandler;

            private PropertyChangedEventHandler propertyChangedHandler;
        }
        #endregion Public Class DataItemRouteSelection



        // CommandBindings for New Fixed Route Dataset
        public static RoutedUICommand NewFixedRouteDatasetCommand = new RoutedUICommand("Create New Fixed Route Dataset", "NewFixedRouteDataset", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Delete Fixed Route Dataset
        public static RoutedUICommand DeleteFixedRouteDatasetCommand = new RoutedUICommand("Delete Fixed Route Dataset", "DeleteFixedRouteDataset", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Clone Fixed Route Dataset
        public static RoutedUICommand CloneFixedRouteDatasetCommand = new RoutedUICommand("Clone Fixed Route Dataset", "CloneFixedRouteDataset", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for New Fixed Rotue
        public static RoutedUICommand NewFixedRouteCommand = new RoutedUICommand("Create New Fixed Route", "NewFixedRoute", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Delete Fixed Rotue
        public static RoutedUICommand DeleteFixedRouteCommand = new RoutedUICommand("Delete Fixed Route", "DeleteFixedRoute", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Clone Fixed Rotue
        public static RoutedUICommand CloneFixedRouteCommand = new RoutedUICommand("Clone Fixed Route", "CloneFixedRoute", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Import Fixed Rotues From Network
        public static RoutedUICommand ImportFixedRoutesFromNetworkCommand = new RoutedUICommand("Import Fixed Routes from Network", "ImportFixedRoutesFromNetwork", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Move Fixed Route Up
        public static RoutedUICommand MoveFixedRouteUpCommand = new RoutedUICommand("Move Fixed Route Up", "MoveFixedRouteUp", typeof(AssignFixedRouteVolumeBinDialog));

        // CommandBindings for Move Fixed Route Down
        public static RoutedUICommand MoveFixedRouteDownCommand = new RoutedUICommand("Move Fixed Route Down", "MoveFixedRouteDown", typeof(AssignFixedRouteVolumeBinDialog));

        /// <summary>
        /// The change callback casts the sender to the dialog and forwards the event args. It fires
        /// only when a different collection is assigned, not when items inside the current
        /// ObservableCollection change.
        /// </summary>
        public static readonly DependencyProperty FixedRouteDatasetIncludedMovementClassesProperty =
            DependencyProperty.Register("FixedRouteDatasetIncludedMovementClasses", typeof(ObservableCollection<bool>),
                typeof(AssignFixedRouteVolumeBinDialog), new PropertyMetadata((s, e) => ((AssignFixedRouteVolumeBinDialog)s).FixedRouteDatasetIncludedMovementClassesChanged(e)));

        /// <summary>
        /// Toggles movement-class visibility for all enabled route items as a group, based on how
        /// many of them currently show it.
        /// </summary>
        private void DisplayOrHideAllMCs(System.Data.DataView dataView)
        {
            // Reads the underlying table's Rows rather than the view, so rows hidden by the view's
            // filter or sort are still counted and updated.
            System.Data.DataRowCollection rows = dataView.Table.Rows;
            int count = rows.Count;

            int shownCount = 0;
            int enabledCount = 0;

            for (int i = 0; i < count; i++)
            {
                object[] data = rows[i].ItemArray;
                // The route item sits at index 1, so rows with fewer than two columns cannot hold
                // one.
                if (data.Length < 2)
                {
                    continue;
                }

                DataItemRouteSelection routeSelection = data[1] as DataItemRouteSelection;
                // Cells that are not route items, and disabled items, count toward neither tally.
                if (routeSelection == null || !routeSelection.IsEnabled)
                {
                    continue;
                }

                enabledCount++;

                if (routeSelection.IsMCsShown)
                {
                    shownCount++;
                }
            }

            // Hide when every enabled route already shows its movement classes, otherwise show them all
            bool visibleForAllRoutes = shownCount != enabledCount;

            // Example: with 3 enabled items of which 2 show classes, 2 != 3 gives true and all
            // three are shown. With 3 of 3 shown the result is false and all are hidden. With no
            // enabled items, 0 == 0 gives false, and this loop changes nothing.
            for (int i = 0; i < count; i++)
            {
                object[] data = rows[i].ItemArray;
                if (data.Length < 2)
                {
                    continue;
                }

                DataItemRouteSelection routeSelection = data[1] as DataItemRouteSelection;
                // Uses the same filter as the first pass, so exactly the counted items are updated
                // and disabled items keep their current state.
                if (routeSelection != null && routeSelection.IsEnabled)
                {
                    routeSelection.IsMCsShown = visibleForAllRoutes;
                }
            }
        }
    }
}
