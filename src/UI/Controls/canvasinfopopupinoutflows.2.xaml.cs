using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
    {
    /// <summary>
    /// CanvasInfoPopupInOutFlows.xaml
    /// </summary>
    public partial class CanvasInfoPopupInOutFlows : CanvasInfoPopup
        {
        #region "Methods"

            #region "Layout"

            /// <summary>
            /// Build the popup layout
            /// </summary>
            public void InitializeComponent()
                {
                border = new Border();
                border.ContextMenuOpening += Border_ContextMenuOpening;

                CanvasInfoPopupGrid = new Grid();
                border.Child = CanvasInfoPopupGrid;

                Caption = new Label();
                CanvasInfoPopupGrid.Children.Add(Caption);

                CloseIOF = new Button();
                CloseIOF.Click += CloseIOF_Click;
                CanvasInfoPopupGrid.Children.Add(CloseIOF);

                MainPopupCanvas = new Canvas();
                CanvasInfoPopupGrid.Children.Add(MainPopupCanvas);

                FlowsTitle = new Label();
                MainPopupCanvas.Children.Add(FlowsTitle);

                ToSiteTitle = new Label();
                MainPopupCanvas.Children.Add(ToSiteTitle);

                ODValCanvas = new Canvas();
                MainPopupCanvas.Children.Add(ODValCanvas);

                FlowValCanvas = new Canvas();
                MainPopupCanvas.Children.Add(FlowValCanvas);

                TotIn000 = new Label();
                TotOut000 = new Label();
                DiffIn000L = new Label();
                DiffIn000R = new Label();
                TotIn090 = new Label();
                TotOut090 = new Label();
                DiffIn090L = new Label();
                DiffIn090R = new Label();
                TotIn180 = new Label();
                TotOut180 = new Label();
                DiffIn180L = new Label();
                DiffIn180R = new Label();
                TotIn270 = new Label();
                TotOut270 = new Label();
                DiffIn270L = new Label();
                DiffIn270R = new Label();
                foreach(var l in new[] { TotIn000, TotOut000, DiffIn000L, DiffIn000R,
                                         TotIn090, TotOut090, DiffIn090L, DiffIn090R,
                                         TotIn180, TotOut180, DiffIn180L, DiffIn180R,
                                         TotIn270, TotOut270, DiffIn270L, DiffIn270R })
                    FlowValCanvas.Children.Add(l);

                Rotateable = new Canvas();
                MainPopupCanvas.Children.Add(Rotateable);

                MainFlow = new Line();
                InTick1 = new Line();
                InTick2 = new Line();
                InBracket = new Line();
                OutTick1 = new Line();
                OutTick2 = new Line();
                OutBracket = new Line();
                OutArrowhead = new Polygon();
                Rotateable.Children.Add(MainFlow);
                Rotateable.Children.Add(InTick1);
                Rotateable.Children.Add(InTick2);
                Rotateable.Children.Add(InBracket);
                Rotateable.Children.Add(OutTick1);
                Rotateable.Children.Add(OutTick2);
                Rotateable.Children.Add(OutBracket);
                Rotateable.Children.Add(OutArrowhead);

                LabelCanvas = new Canvas();
                MainPopupCanvas.Children.Add(LabelCanvas);

                Content = border;
                }
            #endregion Layout

            #region "Main"

            /// <summary>
            /// Whether a movement lies on the displayed route
            /// </summary>
            private bool IsOnRoute(int origin, int destination)
                {
                if(cHostCanvas is NetworkDisplay me && me != null)
                    {
                    var r = me.Route;
                    // With no route, or any summary option other than 1, every movement counts as
                    // on the route.
                    if(r != null && r.RouteSummaryOption == 1)
                        {
                        // Assumes the popup was created by a SimpleDisplayLinkCanvas whose end
                        // node is a SimpleDisplayNode; anything else throws. Only the end node's
                        // site is matched against the route.
                        var s = (((SimpleDisplayLinkCanvas)popupCreator).EndNode as SimpleDisplayNode).Site;
                        return r.RouteNwSites.Any(n => n.site == s);
                        }
                    else
                        return true;
                    }
                else
                    return true;
                }

            // 11.0.0.18 Fixed issue with context menu being opened outside of area with keyboard
            private void Border_ContextMenuOpening(object sender, ContextMenuEventArgs e)
                {
                var cm = border.ContextMenu;
                if(cm != null)
                    {
                    foreach(var i in cm.Items)
                        {
                        if(i is MenuItem mi && mi != null)
                            {
                            var c = mi.Command;
                            if(c != null)
                                {
                                // Points each command at this popup so it is handled here, not by
                                // whatever element held keyboard focus when the menu opened.
                                mi.CommandTarget = this;
                                }
                            }
                        }
                    }
                border.Focus();
                // Makes WPF re-evaluate CanExecute now that the targets and focus have changed.
                CommandManager.InvalidateRequerySuggested();
                }
            #endregion Main

        #endregion Methods
        }
    }
