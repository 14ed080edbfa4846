using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace AlroVex.SI.UI.TreeItems.RouteItems
{
    /// <summary>
    /// Creates A TreeItem for A router item that holds only the child items that are A <see cref="TreeItemRouteBase"/> derived class.
    /// The child items are created using <see cref="CreateChildTreeItems"/>.
    /// </summary> 
    internal class TreeItemRouteInput : TreeItemRouteBase, ITreeItemParent
    {
        /// <summary>
        /// Child items are not created here; CreateChildTreeItems must be called separately.
        /// </summary>
        public TreeItemRouteInput()
        {
            Header = Application.Current.TryFindResource("nodeRouteInput") as string;
        }

        /// <summary>
        /// Unsubscribes from <see cref="Route.SiteListChanged"/> of the old <see cref="Route"/>, if any, and subscribes to it on the new one, if any, and
        /// then updates the visibility status of all the child items.
        /// </summary>
        protected override void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // The base call runs first so children already hold the new route before visibility is
            // refreshed.
            base.RoutePropertyChanged(args);

            // Unsubscribing from the old route keeps it from holding this item alive and firing
            // stale refreshes.
            if (args.OldValue is Route oldNetwork)
            {
                oldNetwork.SiteListChanged -= Route_SiteListChanged;
            }

            // Subscribing only when a route exists avoids a null dereference when the route is
            // cleared.
            if (Route != null)
            {
                RefreshItemsVisibility();
                Route.SiteListChanged += Route_SiteListChanged;
            }
        }

        /// <summary>
        /// Updates the visibility status of each of the child items.
        /// </summary>
        private void Route_SiteListChanged(object sender, System.EventArgs e)
        {
            RefreshItemsVisibility();
        }

        /// <summary>
        /// Currently does nothing, so site list changes have no visible effect.
        /// </summary>
        private void RefreshItemsVisibility()
        {
        }

        /// <summary>
        /// Creates the child items. The child items created are:<br/>
        /// - <see cref="TreeItemRouteDataDialog"/><br/>
        /// - <see cref="TreeItemInteractiveOffsets"/><br/>
        /// </summary>
        public void CreateChildTreeItems()
        {
            // The order added here is the display order under the route input node.
            Items.Add(new TreeItemRouteDataDialog());
            Items.Add(new TreeItemInteractiveOffsets());

            for (var i = 0; i < Items.Count; ++i)
            {
                // Assumes every child is a Control; a non-Control item would make item null and
                // throw on the next line.
                var item = (Items[i] as TreeItemBase) as Control;
                item.FontWeight = FontWeights.Normal;
                // A missing brush resource leaves Foreground null.
                item.Foreground = TryFindResource("ItemTitleColorBrush") as Brush;
            }
        }
    }
}
