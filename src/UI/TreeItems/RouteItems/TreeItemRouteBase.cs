using AlroVex.SI.Data;
using System.Linq;
using System.Windows;
using System.Windows.Threading;

namespace AlroVex.SI.UI.TreeItems.RouteItems
{
    /// <summary>
    /// Base class for A <see cref="TreeItemBase"/> that has A <see cref="Route"/> instance associated with the <see cref="RouteProperty"/>.
    /// Each time the <see cref="RouteProperty"/> changes, all <see cref="TreeItemRouteBase"/> instances in each of the <see cref="TreeItemBase.Items"/>
    /// will also be updated to the new <see cref="Route"/> instance.
    /// </summary>
    public class TreeItemRouteBase : TreeItemBase
    {
        #region --Properties--

        public Route Route
        {
            // Backed by RouteProperty so bindings and the change callback see every assignment.
            get => (Route)GetValue(RouteProperty);
            set => SetValue(RouteProperty, value);
        }

        /// <summary>
        /// The default is null; visibility follows only a change of route, so the network pane starts
        /// its route input item collapsed.
        /// </summary>
        public static readonly DependencyProperty RouteProperty =
            DependencyProperty.Register("Route", typeof(Route),
            typeof(TreeItemRouteBase), new UIPropertyMetadata(null,
            (s, e) => ((TreeItemRouteBase)s).RoutePropertyChanged(e)));

        #endregion

        /// <summary>
        /// Updates <see cref="Route"/> for all items and updates visibility for This <see cref="TreeItemRouteBase"/>
        /// based on the value of the new <see cref="Route"/> in the <see cref="DependencyPropertyChangedEventArgs"/>.
        /// </summary>
        /// <param name="args"><see cref="DependencyPropertyChangedEventArgs"/> for the property change.</param>
        protected virtual void RoutePropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // When ItemsSource is bound it is the effective child list, so it is preferred over
            // Items.
            var source = ItemsSource ?? Items;

            // Both TreeItemRouteBase and TreeItemNetworkBase children receive the route, so the
            // route propagates down the whole subtree.
            if (source != null)
            {
                //Update all child items with the new Route
                foreach (var item in source.OfType<TreeItemRouteBase>())
                    item.Route = Route;

                //Update all network child items with the new Route
                foreach (var item in source.OfType<NetworkItems.TreeItemNetworkBase>())
                    item.Route = Route;
            }

            // The item collapses whenever the route is cleared; this runs last so it reflects the
            // new value.
            Visibility = Route == null ? Visibility.Collapsed : Visibility.Visible;
        }
    }
}
