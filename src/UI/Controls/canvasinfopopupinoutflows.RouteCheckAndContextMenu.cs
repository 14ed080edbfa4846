/*
 * Decides whether the popup's link lies on the route shown by the host network display, and
 * prepares the border's context menu so its commands act on this popup. Both parts work from state
 * the popup holds: the host canvas, the control that created the popup, and the border element.
 */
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
                    // Only summary option 1 filters by route; with no route, or with any other
                    // option, every movement counts as on the route.
                    if(r != null && r.RouteSummaryOption == 1)
                        {
                        // The site tested is the end node of the link canvas that created this
                        // popup, matched against each site on the route.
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
                                // Setting the target makes routed commands from these items get
                                // raised on this popup rather than on whatever element holds
                                // keyboard focus.
                                mi.CommandTarget = this;
                                }
                            }
                        }
                    }
                // Focus comes first so that the forced requery re-evaluates each item's CanExecute
                // from the border before the menu appears.
                border.Focus();
                CommandManager.InvalidateRequerySuggested();
                }
            #endregion Main

        #endregion Methods
        }
    }
