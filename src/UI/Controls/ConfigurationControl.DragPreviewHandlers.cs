/*
 * Shows drag-and-drop previews on this configuration surface. When a drag enters, the handler
 * reads the dragged object under the "SI10NetworkConfiguration" format. Depending on what it
 * finds, it builds a translucent adorner for a site, a network, or a zone that is not yet in the
 * configuration, or a green line for a leg or an already-present zone. Drag-over moves these
 * adorners with the pointer and drag-leave hides them. The four adorner fields are shared across
 * handlers, and an existing adorner is made visible again rather than rebuilt. The file also
 * handles Ctrl+wheel zoom clamped to 0.3–2.0, highlighting a link while its context menu is open,
 * and starting a captured mouse drag on a left-button press.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.AssignNetwork;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls {
    internal partial class ConfigurationControl : UserControl, IAcceptsDropData<Site>, IAcceptsDropData<Network>, IAcceptsDropData<AssignSchemeZone> {

        /// <summary>
        /// The four blocks are independent: each creates its adorner once, on the first entry that
        /// carries a matching object, and on later entries an existing adorner is made visible
        /// whatever is being dragged.
        /// </summary>
        private void UserControl_PreviewDragEnter(object sender, System.Windows.DragEventArgs e) {
            if (siteAdorner == null) {
                Site site = e.Data.GetData("SI10NetworkConfiguration") as Site;
                if (site != null) {
                    System.Windows.Point point = e.GetPosition(this);
                    SimpleSite_Smaller siteControl = new SimpleSite_Smaller {
                        Opacity = 0.4,
                        Site = site,
                        Background = Brushes.Transparent,
                        BorderBrush = Brushes.Transparent,
                        RoadBrush = new SolidColorBrush(Color.FromRgb(204, 204, 204)),
                        LineBrush = new SolidColorBrush(Color.FromRgb(127, 127, 127)),
                        LaneWidth = 17,
                        Size = 120,
                        Width = 120,
                        Height = 120
                    };
                    // Anchors the preview's bottom centre at the pointer, clamped at 0. For
                    // example, a pointer at (200,150) with the 120-wide control gives Left 140 and
                    // Top 30.
                    siteAdorner = new DropPreviewAdorner(siteControl, this) {
                        Left = Math.Max(0, point.X - siteControl.Width / 2),
                        Top = Math.Max(0, point.Y - siteControl.Height)
                    };
                    AdornerLayer.GetAdornerLayer(this).Add(siteAdorner);
                    // Stacking order follows the site's Position.
                    Panel.SetZIndex(siteAdorner, siteControl.Site.Position);
                }
            }
            else {
                siteAdorner.Visibility = Visibility.Visible;
            }

            if (networkAdorner == null) {
                Network network = e.Data.GetData("SI10NetworkConfiguration") as Network;
                if (network != null) {
                    System.Windows.Point point = e.GetPosition(this);
                    ImageSource imageSource = SvgHelper.LoadSvgImage("pack://application:,,,/AlroVex.GUIResources;component/Vectors/Network Ribbon/NETWORK_Merge Networks 32.svg");
                    Image image = new Image {
                        Source = imageSource,
                        Width = 50,
                        Height = 50
                    };
                    // The network preview is a fixed 50x50 icon, so the offsets 25 and 50 below
                    // are its half width and full height.
                    image.Opacity = 0.5;
                    networkAdorner = new DropPreviewAdorner(image, this) {
                        Left = Math.Max(0, point.X - 25),
                        Top = Math.Max(0, point.Y - 50)
                    };
                    AdornerLayer.GetAdornerLayer(this).Add(networkAdorner);
                    Panel.SetZIndex(networkAdorner, network.Position);
                }
            }
            else {
                networkAdorner.Visibility = Visibility.Visible;
            }

            // A zone not yet in the configuration gets its own preview and no connection line. A
            // zone already present, or any drag while a zone adorner already exists, is likewise
            // kept from creating the line through this flag.
            bool showConnection = true;
            if (zoneAdorner == null) {
                AssignSchemeZone assignSchemeZone = e.Data.GetData("SI10NetworkConfiguration") as AssignSchemeZone;
                // Membership is tested against each configuration entry's Zone, not against the
                // entries themselves.
                if (assignSchemeZone != null && !Configuration.Zones.Select(z => z.Zone).Contains(assignSchemeZone)) {
                    showConnection = false;
                    System.Windows.Point point = e.GetPosition(this);
                    SimpleZone_Smaller zoneControl = new SimpleZone_Smaller {
                        Opacity = 0.4,
                        Background = Brushes.Transparent,
                        Zone = assignSchemeZone,
                        Size = 60,
                        Width = 60,
                        Height = 60
                    };
                    zoneControl.ZoneEllipse.Fill = new SolidColorBrush(Color.FromRgb(204, 204, 204));
                    zoneAdorner = new DropPreviewAdorner(zoneControl, this) {
                        Left = Math.Max(0, point.X - zoneControl.Width / 2),
                        Top = Math.Max(0, point.Y - zoneControl.Height)
                    };
                    AdornerLayer.GetAdornerLayer(this).Add(zoneAdorner);
                    Panel.SetZIndex(zoneAdorner, zoneControl.Zone.Zone.Position);
                }
            }
            else {
                showConnection = false;
                zoneAdorner.Visibility = Visibility.Visible;
            }

            if (connectionAdorner == null) {
                Leg leg = e.Data.GetData("SI10NetworkConfiguration") as Leg;
                AssignSchemeZone droppedZone = e.Data.GetData("SI10NetworkConfiguration") as AssignSchemeZone;
                if (leg != null || (droppedZone != null && showConnection)) {
                    System.Windows.Point point = e.GetPosition(this);
                    // The line starts where the drag entered; its other end is set on every
                    // drag-over.
                    Line line = new Line {
                        X1 = point.X,
                        Y1 = point.Y,
                        Stroke = new SolidColorBrush(Color.FromRgb(0, 200, 0)),
                        StrokeThickness = 2,
                    };
                    // The adorner sits at the control's origin and spans a large fixed area, so
                    // the line's coordinates match positions in this control.
                    connectionAdorner = new DropPreviewAdorner(line, this) {
                        Left = 0,
                        Top = 0,
                        Width = 10_000,
                        Height = 10_000
                    };
                    AdornerLayer.GetAdornerLayer(this).Add(connectionAdorner);
                }
            }
            else {
                connectionAdorner.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Repositions with the same bottom-centre anchoring as on entry, but uses the rendered
        /// ActualWidth/ActualHeight instead of the sizes set at creation.
        /// </summary>
        private void UserControl_PreviewDragOver(object sender, System.Windows.DragEventArgs e) {
            if (siteAdorner != null) {
                System.Windows.Point position = e.GetPosition(this);
                siteAdorner.Left = Math.Max(0, position.X - siteAdorner.ActualWidth / 2);
                siteAdorner.Top = Math.Max(0, position.Y - siteAdorner.ActualHeight);
            }
            if (networkAdorner != null) {
                System.Windows.Point position = e.GetPosition(this);
                networkAdorner.Left = Math.Max(0, position.X - networkAdorner.ActualWidth / 2);
                networkAdorner.Top = Math.Max(0, position.Y - networkAdorner.ActualHeight);
            }
            if (zoneAdorner is not null) {
                System.Windows.Point position = e.GetPosition(this);
                zoneAdorner.Left = Math.Max(0, position.X - zoneAdorner.ActualWidth / 2);
                zoneAdorner.Top = Math.Max(0, position.Y - zoneAdorner.ActualHeight);
            }
            if (connectionAdorner is not null) {
                System.Windows.Point position = e.GetPosition(this);
                var feedbackLine = (Line)connectionAdorner.feedbackElement;
                feedbackLine.X2 = position.X;
                feedbackLine.Y2 = position.Y;
                // While any link in the configuration is temporary, the connection line is
                // collapsed and only the line end keeps tracking the pointer.
                if (Configuration.Links.FirstOrDefault(nl => nl.IsTemporary) != null) {
                    connectionAdorner.Visibility = Visibility.Collapsed;
                }
                else {
                    connectionAdorner.Visibility = Visibility.Visible;
                }
                // Called after moving the line end so the adorner reflects the new geometry.
                connectionAdorner.UpdatePosition();
            }
        }
        /// <summary>
        /// Without Ctrl the event is left untouched; with Ctrl it is marked handled so it is not
        /// processed further.
        /// </summary>
        private void UserControl_MouseWheel(object sender, MouseWheelEventArgs e) {
            if ((Keyboard.Modifiers & ModifierKeys.Control) != ModifierKeys.Control) {
                return;
            }
            e.Handled = true;
            // Zooms in steps of 0.1 and snaps to the limit when a step would pass it. For example,
            // 1.95 going up becomes 2.0 rather than 2.05, and 0.35 going down becomes 0.3.
            double scaleDelta = 0.1;
            if (e.Delta > 0) {
                if (Scale + scaleDelta <= 2.0) {
                    Scale += scaleDelta;
                }
                else {
                    Scale = 2.0;
                }
            }
            else {
                if (Scale - scaleDelta >= 0.3) {
                    Scale -= scaleDelta;
                }
                else {
                    Scale = 0.3;
                }
            }
        }

        /// <summary>
        /// Adorners are only hidden, not removed, so the fields stay set and the next drag entry
        /// reuses them.
        /// </summary>
        private void UserControl_PreviewDragLeave(object sender, System.Windows.DragEventArgs e) {
            if (siteAdorner != null) {
                siteAdorner.Visibility = Visibility.Hidden;
            }
            if (networkAdorner != null) {
                networkAdorner.Visibility = Visibility.Hidden;
            }
            if (zoneAdorner is not null) {
                zoneAdorner.Visibility = Visibility.Hidden;
            }
            if (connectionAdorner is not null) {
                connectionAdorner.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Highlights the link while its menu is open, saving the old thickness and both brushes in
        /// shared fields for the Closed handler to restore.
        /// </summary>
        private void NetworkConfigLinkContextMenu_Opened(object sender, EventArgs e) {
            if (sender is not ContextMenu contextMenu || contextMenu.DataContext is not NetworkLink link) 
                return;
            // A thickness of exactly 4.0 is taken as already highlighted; returning here keeps the
            // saved values from being overwritten with the pink highlight.
            if (link.StrokeThickness == 4.0) 
                return;
            currentStrokeThickness = link.StrokeThickness;
            currentApproachBrush = link.approachLine.Stroke;
            currentExitBrush = link.exitLine.Stroke;
            link.StrokeThickness = 4.0;
            link.approachLine.Stroke = Brushes.Pink;
            link.exitLine.Stroke = Brushes.Pink;
        }
        /// <summary>
        /// Restores whatever the last Opened call saved, even if Opened returned early without
        /// saving for this link.
        /// </summary>
        private void NetworkConfigLinkContextMenu_Closed(object sender, EventArgs e) {
            if (sender is ContextMenu c && c.DataContext is NetworkLink l) {
                l.StrokeThickness = currentStrokeThickness;
                l.approachLine.Stroke = currentApproachBrush;
                l.exitLine.Stroke = currentExitBrush;
            }
        }
        /// <summary>
        /// Ignores presses already handled by a child. Otherwise it takes focus and captures the
        /// mouse, so movement outside the control still reaches it.
        /// </summary>
        private void UserControl_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e) {
            if (e.Handled) 
                return;

            e.Handled = true;
            Focus();
            CaptureMouse();
            dragMouseMoved = false;
            isDragging = true;
            // The start, current and last points all begin at the press position, and
            // dragMouseMoved is reset for the new press.
            dragStartPoint = e.GetPosition(this);
            currentMousePoint = dragStartPoint;
            lastMousePoint = currentMousePoint;
        }
    }
}
