/*
 * Keeps the assign dialog in step with the network configuration it edits. When the configuration
 * property changes, `OnConfigurationChanged` moves the collection and item change subscriptions
 * from the old configuration to the new one. Those handlers mark the dialog as edited and, when a
 * network is selected, recompute geometric flags for every link drawn on the configuration canvas.
 * `LoadZoneGroupFolders` builds the OD volume bin list, filtered to the selected network's driving
 * side and units. Drag start and end events from site drag sources are passed on to the drop
 * container.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
       public partial class AssignSchemeDialog : MasterAssignBasedDialog
       {
              #region Initialization

              private void LoadZoneGroupFolders()
              {
                     if (SelectedNetwork == null)
                     {
                            // With no network selected, every non-null bin from all folders is
                            // kept, ordered by `Position`.
                            AssignODVolumeBins = (
                                   from v in Project.AssignVolumeBinFolders.SelectMany(v => v.VolumeBins)
                                   where v != null
                                   orderby v.Position
                                   select v).ToList();
                     }
                     else
                     {
                            // Only bins whose `DriveOnLeft` and `Units` both match the selected
                            // network are kept, so a mismatched bin never appears in the list.
                            AssignODVolumeBins = (
                                   from v in Project.AssignVolumeBinFolders.SelectMany(v => v.VolumeBins)
                                   where v != null && v.DriveOnLeft == SelectedNetwork.DriveOnLeft && v.Units == SelectedNetwork.Units
                                   orderby v.Position
                                   select v).ToList();
                     }

                     // An empty list returns here, before any item container generator is hooked.
                     if (AssignODVolumeBins.FirstOrDefault() == null)
                     {
                            return;
                     }

                     // `ContainerFromIndex` returns null while the first tree item's container has
                     // not been generated yet, in which case the pattern match fails and no
                     // handler is attached. Otherwise `ItemContainerGenerator_StatusChanged` runs
                     // as that item's child containers are produced.
                     if (treeViewZoneGroupList.ItemContainerGenerator.ContainerFromIndex(0) is TreeViewItem mainItem)
                     {
                            mainItem.ItemContainerGenerator.StatusChanged += ItemContainerGenerator_StatusChanged;
                     }
              }

              private void Network_NameChanged(object sender, EventArgs e)
              {
                     UpdateDialogTitle();
              }
              #endregion

              #region Event Handlers
              /// <summary>
              /// The handlers are detached from the old configuration before being attached to the
              /// new one, so a replaced configuration no longer marks this dialog edited or
              /// refreshes its links. Either value may be null, and the `is` patterns then skip
              /// that side.
              /// </summary>
              private void OnConfigurationChanged(DependencyPropertyChangedEventArgs e)
              {
                     if (e.OldValue is NetworkConfiguration OldValues)
                     {
                            OldValues.CollectionChanged -= NetworkConfiguration_CollectionChanged;
                            OldValues.CollectionItemChanged -= NetworkConfiguration_CollectionItemChanged;
                     }

                     if (e.NewValue is NetworkConfiguration NewValues)
                     {
                            NewValues.CollectionChanged += NetworkConfiguration_CollectionChanged;
                            NewValues.CollectionItemChanged += NetworkConfiguration_CollectionItemChanged;
                     }

              }

              private void NetworkConfiguration_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
              {
                     // Changes made while the configuration is initializing are not counted as
                     // user edits. `CommandManager.InvalidateRequerySuggested` runs only on the
                     // first edit, making bound commands re-check whether they can execute.
                     if (!Configuration.Initializing && !DialogEdited)
                     {
                            DialogEdited = true;
                            CommandManager.InvalidateRequerySuggested();
                     }

                     if (SelectedNetwork != null)
                     {
                            RefreshNetworkLinks();
                     }
              }

              private void NetworkConfiguration_CollectionItemChanged(object sender, PropertyChangedEventArgs e)
              {
                     if (!Configuration.Initializing && !DialogEdited)
                     {
                            // A change to `Position` or `IsSelected` only sets the minor flag and
                            // leaves `DialogEdited` false. Because of this, a later change to any
                            // other property still passes the guard and sets `DialogEdited`.
                            if (e.PropertyName == "Position" || e.PropertyName == "IsSelected")
                            {
                                   DialogEdited_Minor = true;
                            }
                            else
                            {
                                   DialogEdited = true;
                            }
                            CommandManager.InvalidateRequerySuggested();
                     }

                     if (SelectedNetwork != null)
                     {
                            RefreshNetworkLinks();
                     }
              }

              /// <summary>
              /// Overrides the base hook with an empty body, so changes to `DialogEdited` cause no
              /// extra work in this dialog.
              /// </summary>
              protected override void DialogEditedPropertyChanged(DependencyPropertyChangedEventArgs args)
              {

              }

              #endregion

              #region General Methods
              private void RefreshNetworkLinks()
              {
                     // This query is deferred and is evaluated again for every link by the
                     // `FirstOrDefault` below.
                     var legConnections = (
                         from s in SelectedNetwork.NetworkSites
                         from l in s.NetworkLegs
                         from l2 in l.NetworkLegConnections
                         select l2);

                     List<NetworkLink> NetworkLinks = configurationControl.canvas.Children.OfType<NetworkLink>().ToList();
                     if (NetworkLinks.Any())
                     {
                            foreach (var link in NetworkLinks)
                            {
                                   Vector start1 = link.EndApproach - link.StartExit;
                                   Vector end1 = link.EndExit - link.StartApproach;
                                   Vector exit = link.StartExit - link.StartApproach;
                                   Vector approach = link.EndApproach - link.EndExit;
                                   // `Vector.AngleBetween` returns signed degrees in (-180, 180].
                                   // The sign is flipped for left-hand driving so that one range
                                   // test fits both sides. For example, start1 (1,0) and exit
                                   // (0,1) give 90 under right-hand driving, which is not a short
                                   // section.
                                   double turnAngle = Vector.AngleBetween(start1, exit) * (Configuration.Network.DriveOnLeft ? -1 : 1);
                                   // A canvas link is matched to the leg connection it draws. The
                                   // result is null when that connection is not one of the
                                   // selected network.
                                   var legConnection = legConnections.FirstOrDefault(l => l == link.ConfigurationLink.Connection);

                                   // A link counts as a short network section when its exit and
                                   // approach vectors are identical and the adjusted turn angle
                                   // lies in (-180, 0]. The result is mirrored onto the matching
                                   // leg connection, if one exists.
                                   if (exit == approach && turnAngle <= 0 && turnAngle > -180)
                                   {
                                          link.IsShortNetworkSection = true;
                                          if (legConnection != null)
                                          {
                                                 legConnection.IsShortNetworkSection = true;
                                          }
                                   }
                                   else
                                   {
                                          link.IsShortNetworkSection = false;
                                          if (legConnection != null)
                                          {
                                                 legConnection.IsShortNetworkSection = false;
                                          }
                                   }

                                   if (legConnection != null)
                                   {
                                          // Calculate LegConnection.IsPerfectlyAligned
                                          double rotationAngle = Math.Abs(Vector.AngleBetween(end1, exit));
                                          // Both angles are taken as absolute values, so a turn of
                                          // -90 or 90 degrees passes the later equality test.
                                          double angle = Math.Abs(Vector.AngleBetween(link.Start - link.End, exit));
                                          Vector v1 = link.StartExit - link.StartApproach;
                                          Vector v2 = link.End - link.Start;
                                          // The dot product is zero only when the exit vector is
                                          // perpendicular to the link's start-to-end vector. For
                                          // example, (0,5) and (3,0) give 0.
                                          bool isRightAngle = (v1.X * v2.X + v1.Y * v2.Y) == 0.0;
                                          // Every part of this test compares doubles exactly, so
                                          // the connection is marked perfectly aligned only when
                                          // the geometry meets each condition with no rounding.
                                          legConnection.IsPerfectlyAligned = start1 == end1 && exit == approach && rotationAngle == 90 && angle == 90 && isRightAngle;
                                   }
                            }
                     }
              }

              #endregion

              #region DragDropCode
              private void DragSource_DragStarted(object sender, RoutedEventArgs e)
              {
                     // Only drags from a `DragSource<Site>` are forwarded to `dropContainer`.
                     // Marking the event handled stops it from routing any further.
                     if (e.OriginalSource is DragSource<Site> dragSource)
                     {
                            dropContainer.DragStarted(dragSource.DragData);
                            e.Handled = true;
                     }
              }

              private void DragSource_DragEnded(object sender, RoutedEventArgs e)
              {
                     // Mirrors the drag start handler, so `dropContainer` receives the same drag
                     // data when the drag ends.
                     if (e.OriginalSource is DragSource<Site> dragSource)
                     {
                            dropContainer.DragEnded(dragSource.DragData);
                            e.Handled = true;
                     }
              }
              #endregion


       }
}
