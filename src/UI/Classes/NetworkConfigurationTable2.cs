/*
 * Holds a network's sites in a two-dimensional grid of NetworkConfigurationItem objects, indexed
 * by column (x) and then row (y), and exposes the grid as an observable collection for binding.
 * Assigning Network rebuilds the grid from each site's layout coordinates. Columns and rows can
 * then be inserted or removed, and the XIndex and YIndex of items in the shifted cells are
 * adjusted to follow them. Changes are reported through CollectionChanged, except while Updating
 * is true. During that time individual events are held back, and one Reset is raised when Updating
 * goes back to false.
 */
using System.Windows;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System;
using System.Linq;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Classes
{
    public class NetworkConfigurationTable2 : DependencyObject, IEnumerable<NetworkConfigurationItem>, IEnumerable, INotifyCollectionChanged
    {
        #region Construction

        /// <summary>
        /// WPF calls the change callback only when the new value differs from the old one, so
        /// assigning the same network again does not rebuild the grid.
        /// </summary>
        public static DependencyProperty NetworkProperty = DependencyProperty.Register(
            "Network", typeof(Network), typeof(NetworkConfigurationTable2),
            new PropertyMetadata((DependencyObject s, DependencyPropertyChangedEventArgs e) => { ((NetworkConfigurationTable2)s).OnNetworkChanged(e); }));

        /// <summary>
        /// Neither property has metadata, so both default to 0. They hold the column and row counts
        /// and must match the shape of Sites.
        /// </summary>
        public static DependencyProperty XSizeProperty = DependencyProperty.Register(
            "XSize", typeof(int), typeof(NetworkConfigurationTable2));
        public static DependencyProperty YSizeProperty = DependencyProperty.Register(
            "YSize", typeof(int), typeof(NetworkConfigurationTable2));

        public NetworkConfigurationTable2(Network network)
        {
            // Sites must exist before Network is assigned, because assigning a non-null network
            // runs OnNetworkChanged, which fills Sites.
            Sites = new List<List<NetworkConfigurationItem>>();
            XSize = 0;
            YSize = 0;
            Network = network;
        }

        #endregion

        public Network Network
        {
            get { return (Network)GetValue(NetworkProperty); }
            set { SetValue(NetworkProperty, value); }
        }

        private void OnNetworkChanged(DependencyPropertyChangedEventArgs e)
        {
            // The size is the largest truncated coordinate plus one. For example, sites at LayoutX
            // 0 and 2 give three columns, with column 1 left empty.
            var xsize = Network.NetworkSites.Count > 0 ? Network.NetworkSites.Max(s => (int)s.LayoutX) + 1 : 0;
            var ysize = Network.NetworkSites.Count > 0 ? Network.NetworkSites.Max(s => (int)s.LayoutY) + 1 : 0;

            // While Updating is true, the Reset and Add events raised during the rebuild are only
            // recorded, not sent.
            Updating = true;

            // Any grid left from an earlier network is dropped before the new one is built.
            Sites.Clear();
            XSize = 0;
            YSize = 0;
            TableResized();

            // Columns are inserted while YSize is still 0, so each one starts as an empty list.
            // Each row insert then adds one null to every column, which leaves an xsize by ysize
            // grid of nulls.
            for (int x = 0; x < xsize; x++) InsertColumnAt(0);
            for (int y = 0; y < ysize; y++) InsertRowAt(0);

            // copy the nodes into the grid

            foreach (var site in Network.NetworkSites)
            {
                // If two sites share a cell, the later one replaces the earlier, and the earlier
                // item's indexes are set to -1.
                this[(int)site.LayoutX, (int)site.LayoutY] = new NetworkConfigurationItem(Network, site.Site, (int)site.LayoutX, (int)site.LayoutY);
            }

            // Ending the update sends a single Reset instead of one event per site.
            Updating = false;
        }

        public NetworkConfigurationItem this[int x, int y]
        {
            get
            {
                // Only upper bounds are checked here. A negative index goes on to the List
                // indexer, which throws ArgumentOutOfRangeException. TryGetAt checks every bound
                // and returns null instead.
                if (x >= XSize)
                    throw new ArgumentException("", "x");
                if (y >= YSize)
                    throw new ArgumentException("", "y");

                return Sites[x][y];
            }
            set
            {
                NetworkConfigurationItem old = null;
                // An out-of-range cell leaves old as null here, and _SetAt then throws
                // ArgumentException for indexes that are too large.
                try
                {
                    old = Sites[x][y];
                }
                catch
                { }

                _SetAt(x, y, value);

                // An empty cell that gets filled raises Add. A filled cell that gets a new item
                // raises Replace. A filled cell that is set to null raises Remove.
                if (old == null)
                    ItemAdded(value);
                else
                    if (value != null)
                        ItemReplaced(value, old);
                    else
                        ItemRemoved(old);
            }
        }

        #region Sizing Properties

        public int XSize
        {
            get { return (int)GetValue(XSizeProperty); }
            private set { SetValue(XSizeProperty, value); }
        }

        public int YSize
        {
            get { return (int)GetValue(YSizeProperty); }
            set { SetValue(YSizeProperty, value); }
        }

        #endregion

        #region Collection Lifespan Management

        private bool needsUpdate;

        private bool _Updating;

        /// <summary>
        /// If true, successive changes to the table structure and owner Site objects
        /// will not raise the CollectionChanged event.  Usually this should be a short
        /// window of time, followed by setting Updating to false.
        /// </summary>
        public bool Updating
        {
            get
            {
                return _Updating;
            }
            set
            {
                // A Reset is sent only when Updating goes from true to false, and only if some
                // event was suppressed in between.
                bool wasUpdating = _Updating;
                _Updating = value;
                if (wasUpdating && !_Updating && needsUpdate)
                {
                    OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                }
                return;
            }
        }

        private void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (_Updating)
            {
                needsUpdate = true ;
                return ;
            }
            // Copying the handler to a local first means a handler removed after the null check is
            // still not null when it is called.
            var evt = CollectionChanged;
            if (evt == null)
                return;
            evt(this, e);
        }
        #endregion

        #region Internal Implementation

        private List<List<NetworkConfigurationItem>> _sites;
        /// <summary>
        /// Sites[x] is one column and Sites[x][y] is one cell. Every column holds YSize entries,
        /// and an empty cell is null.
        /// </summary>
        private List<List<NetworkConfigurationItem>> Sites
        {
            get
            {
                return _sites;
            }
            set
            {
                _sites = value;
            }
        }

        /// <summary>
        /// Sets the given entry _without_ raising the CollectionChanged event.
        /// This is basically for internal use to add/remove objects _after_
        /// shifting indexes.
        /// </summary>
        internal void _SetAt(int x, int y, NetworkConfigurationItem value)
        {
            NetworkConfigurationItem old;

            if (x >= XSize)
                throw new ArgumentException("", "x");
            if (y >= YSize)
                throw new ArgumentException("", "y");

            if (y < YSize)
            {
                old = Sites[x][y];
                if (old != null)
                {
                    // The displaced item is detached by setting its indexes to -1, so it no longer
                    // claims a grid position.
                    old.XIndex = -1;
                    old.YIndex = -1;
                }
            }
            else
                old = null;

            // attach to the Site
            if (value != null)
            {
                value.XIndex = x;
                value.YIndex = y;
            }
            // attach to the array
            Sites[x][y] = value;
        }

        /// <summary>
        /// Passing x equal to XSize appends a column at the end. Any larger x returns false and
        /// changes nothing. For example, with XSize 3, inserting at 1 moves items in columns 1 and
        /// 2 to XIndex 2 and 3, and XSize becomes 4.
        /// </summary>
        internal bool _InsertColumnAt(int x)
        {
            if (x > XSize)
                return false;

            // Items are renumbered before the insert, while columns x and beyond still sit at
            // their old positions.
            for (int i = x; i < XSize; i++)
                Sites[i].Where(s => s != null).ToList().ForEach(s => s.XIndex += 1);

            Sites.Insert(x, Enumerable.Range(0, YSize).Select(n => default(NetworkConfigurationItem)).ToList());

            XSize += 1;
            return true;
        }

        public bool InsertColumnAt(int x)
        {
            if (_InsertColumnAt(x))
            {
                TableResized();
                return true;
            }
            else
                return false;
        }

        internal bool _InsertRowAt(int y)
        {
            if (y > YSize)
                return false;

            // Passing y equal to YSize appends a row. The new cell in every column is null.
            Sites.ForEach(c => c.Insert(y, default(NetworkConfigurationItem)));

            // After the insert, the new null sits at y, so the items with YIndex >= y are exactly
            // the ones pushed down one row.
            Sites.ForEach(c => c.Where(s => s != null && s.YIndex >= y).ToList().ForEach(s => s.YIndex += 1));

            YSize += 1;

            return true;
        }

        public bool InsertRowAt(int y)
        {
            if (!_InsertRowAt(y))
                return false;

            TableResized();
            return true;
        }

        public bool RemoveColumnAt(int x)
        {
            if (x >= XSize)
                return false;

            // The items in the removed column are dropped from the grid, and their indexes are not
            // changed.
            Sites.RemoveAt(x);
            XSize--;

            // After XSize is decremented, columns x to XSize-1 are the ones that were to the right
            // of the removed column. For example, removing column 1 from 4 moves the items in old
            // columns 2 and 3 to XIndex 1 and 2.
            for (int i = x; i < XSize; i++)
                Sites[i].Where(s => s != null).ToList().ForEach(s => s.XIndex -= 1);

            TableResized();

            return true;
        }

        public bool RemoveRowAt(int y)
        {
            if (y >= YSize)
                return false;

            Sites.ForEach(c => c.RemoveAt(y));
            // The removed row's items are no longer in any column, so the YIndex >= y filter only
            // matches the items that moved up one row.
            Sites.ForEach(c => c.Where(s => s != null && s.YIndex >= y).ToList().ForEach(s => s.YIndex -= 1));
            YSize--;

            TableResized();

            return true;
        }
        #endregion

        /// <summary>
        /// Returns null for any index outside the grid, negatives included, and also for an empty
        /// cell inside it.
        /// </summary>
        public NetworkConfigurationItem TryGetAt(int x, int y)
        {
            if (x >= XSize)
                return null;
            if (y >= YSize)
                return null;
            if (x < 0)
                return null;
            if (y < 0)
                return null;
            return this[x, y];
        }


        #region Notify The Data Grid Update Code
        /// <summary>
        /// Call this when an item is added
        /// </summary>
        public void ItemAdded(NetworkConfigurationItem item)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, item));
        }

        /// <summary>
        /// Call this when an item is removed
        /// </summary>
        public void ItemRemoved(NetworkConfigurationItem item)
        {
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, item));
        }

        /// <summary>
        /// Call this when an item is replaced (that is, set such that the old
        /// item no longer exists in the Network).
        /// </summary>
        public void ItemReplaced(NetworkConfigurationItem newItem, NetworkConfigurationItem oldItem)
        {
            // Builds the Replace event with the new item first and the old item second.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newItem, oldItem));
        }

        /// <summary>
        /// Call this when the table gets resized
        /// </summary>
        public void TableResized()
        {
            // A Reset tells bound views to re-read the whole table. All structural changes use it,
            // because a change in size affects every cell.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        #endregion

        #region IEnumerable<NetworkConfigurationItem> Members

        public IEnumerator<NetworkConfigurationItem> GetEnumerator()
        {
            return new NetworkConfigurationEnumerator(this);
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        #endregion

        #region INotifyCollectionChanged implementation

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        #endregion
    }
}
