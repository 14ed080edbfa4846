/*
 * Registers the dependency properties of NetworkDisplay in its static constructor, so every
 * property field is set before any instance uses it. Most registrations attach a change callback
 * that casts the sender back to NetworkDisplay and forwards the change arguments to an instance
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls ;

public partial class NetworkDisplay : SimpleDisplay, IDisposable {
  #region Dependency Properties

  /// <summary>
  /// Runs once per type before first use. Registering the same name twice for this owner type would
  /// throw.
  /// </summary>
  static NetworkDisplay() {
    // WPF raises the callback only when the effective value changes. The cast is needed because s
    // arrives as DependencyObject.
    NetworkProperty = DependencyProperty.Register(
      "Network",
      typeof(Network),
      typeof(NetworkDisplay),
      new PropertyMetadata((s, e) => ((NetworkDisplay)s).OnNetworkChanged(e)));

    AssignSchemeProperty = DependencyProperty.Register(
      "AssignScheme",
      typeof(AssignScheme),
      typeof(NetworkDisplay),
      new PropertyMetadata((s, e) => ((NetworkDisplay)s).OnAssignSchemeChanged(e)));

    // Default false and no callback, so changes reach no handler.
    IsAssignDisplayProperty = DependencyProperty.Register(
      "IsAssignDisplay",
      typeof(bool),
      typeof(NetworkDisplay),
      new PropertyMetadata(false));

    SelectedNetworkSiteProperty = DependencyProperty.Register(
      "SelectedNetworkSite",
      typeof(NetworkSite),
      typeof(NetworkDisplay),
      new PropertyMetadata((s, e) => ((NetworkDisplay)s).OnSelectedNetworkSiteChanged(e)));

    RouteProperty = DependencyProperty.Register(
      "Route",
      typeof(Route),
      typeof(NetworkDisplay),
      new PropertyMetadata((s, e) => ((NetworkDisplay)s).OnRouteChanged(e)));

    RoutesProperty = DependencyProperty.Register(
      "Routes",
      typeof(IEnumerable<Route>),
      typeof(NetworkDisplay),
      new PropertyMetadata((s, e) => ((NetworkDisplay)s).RoutesChanged(e)));

    ShowRouteAsPartOfNetworkProperty = DependencyProperty.Register(
      "ShowRouteAsPartOfNetwork",
      typeof(bool),
      typeof(NetworkDisplay),
      new PropertyMetadata((s, e) => ((NetworkDisplay)s).OnShowRouteAsPartOfNetworkChanged(e)));

    // Empty metadata gives the type default, false.
    IsAssignOutputProperty = DependencyProperty.Register(
      "IsAssignOutput",
      typeof(bool),
      typeof(NetworkDisplay),
      new PropertyMetadata());

    // No metadata: defaults to null, with no callback.
    NetworkSitesSubNetworkProperty = DependencyProperty.Register(
      "NetworkSitesSubNetwork",
      typeof(IEnumerable<NetworkSite>),
      typeof(NetworkDisplay));

    // No metadata: defaults to false, with no callback.
    ForceShowRouteAsPartOfNetworkProperty = DependencyProperty.Register(
      "ForceShowRouteAsPartOfNetwork",
      typeof(bool),
      typeof(NetworkDisplay));
  }

  #endregion
}
