/*
 * An abstract WPF canvas that draws a movement display. It also keeps that display's popups,
 * footnotes and movement-class heading in step with it. Refresh clears the canvas and gets the
 * bounds from GetEdges. It sizes the canvas, adds a north arrow and a corner marker, then calls
 * the subclass hooks for nodes and links. Popup state is saved with CapturePopupState before a
 * rebuild and handed back through RestorePopups, which CreatePopupDisplayBlueText calls. That
 * method also builds the open/close-all button into the report paragraph; the button's Tag tells
 * OpenPopups which way to act. Changes to MovementDisplayInfo and MCClass call Refresh through
 * their change callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.ExportableDisplay;
using AlroVex.SI.Graphics.Layout.Network;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.Mapping;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.ReportFragments.AssignReportFragments;
using AlroVex.SI.UI.ReportFragments.NetworkReportFragments;
using AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments;
using AlroVex.SI.UI.ReportFragments.RouteReportFragments;
using AlroVex.SI.UI.ReportFragments.SiteReportFragments;

namespace AlroVex.SI.UI.Controls
{
    public abstract class SimpleDisplay : Canvas, IExportableDisplay
    {
        public const int START_ZINDEX_CANVASINFOPOPUP = 10000;

        /// <summary>
        /// Defaults to 0, and Clear sets it back to 0 each time the display is rebuilt.
        /// </summary>
        public static readonly DependencyProperty CurrentMaxZIndexCanvasInfoPopUpProperty =
            DependencyProperty.Register(nameof(CurrentMaxZIndexCanvasInfoPopUp), typeof(System.Int32), typeof(SimpleDisplay), new PropertyMetadata(0));

        public int CurrentMaxZIndexCanvasInfoPopUp
        {
            get => (System.Int32)GetValue(CurrentMaxZIndexCanvasInfoPopUpProperty);
            set => SetValue(CurrentMaxZIndexCanvasInfoPopUpProperty, value);
        }

        /// <summary>
        /// Created by CreatePopupDisplayBlueText and null until then; SetOpenPopupsButtonState does
        /// nothing while it is null.
        /// </summary>
        public Button BtnOpenPopups;
        /// <summary>
        /// Holds the override cursor that was active before OpenPopups switched to the wait cursor,
        /// so it can be put back afterwards.
        /// </summary>
        protected Cursor sCursorState;

        /// <summary>
        /// Footnote texts keyed by footnote key and kept sorted by key; addFootnote fills it and
        /// Clear empties it on every Refresh.
        /// </summary>
        public SortedDictionary<string, string> fnDict;
        /// <summary>
        /// Read only by OnButtonLoaded: popups open automatically only when this is true and
        /// FirstRun is still true.
        /// </summary>
        protected bool OpenAllPopups;
        /// <summary>
        /// Starts true and is set false only when OnButtonLoaded gets through its auto-open pass,
        /// so that pass happens at most once per instance.
        /// </summary>
        public bool FirstRun;

        /// <summary>
        /// Registers the export mouse-down handler once per instance, so every display can be
        /// exported without any wiring in the subclass.
        /// </summary>
        protected SimpleDisplay()
        {
            fnDict = new SortedDictionary<string, string>();
            FirstRun = true;
            DisplayExporter.AddExportDisplayMouseDownHander(this);
        }

        /// <summary>
        /// Resets the per-render state: child elements, footnotes and the info-popup z-index
        /// counter. Refresh calls it first.
        /// </summary>
        protected void Clear()
        {
            Children.Clear();
            fnDict.Clear();
            CurrentMaxZIndexCanvasInfoPopUp = 0;
        }


        /// <summary>
        /// Returns (minX, maxX, minY, maxY), in the order Refresh deconstructs it; for example
        /// (100, 700, 50, 450) gives a 600 by 400 canvas.
        /// </summary>
        protected abstract Tuple<double, double, double, double> GetEdges();

        /// <summary>
        /// Receives the minimum corner so the subclass can shift node coordinates to start at the
        /// canvas origin.
        /// </summary>
        protected abstract void AddNodesToChildren(double minX, double minY);

        protected abstract void AddLinksToChildren();

        /// <summary>
        /// Refresh the view.
        /// </summary>
        protected virtual void Refresh()
        {
            Clear();

            // Places this canvas at z-index 10 among its parent's children.
            SetZIndex(this, 10);

            // Returning after Clear leaves an empty canvas when data is missing; per its contract,
            // the subclass shows the warning itself.
            if (RequiredInfoMissing()) return;

            // Get edges
            (double minX, double maxX, double minY, double maxY) = GetEdges();

            // Resize canvas
            Width = maxX - minX;
            Height = maxY - minY;

            // North arrow
            NorthArrow arrow = new NorthArrow { Height = 40.0 };
            // The north arrow sits at a fixed 10,10 offset from the top-left, whatever the edges
            // are.
            SetLeft(arrow, 10);
            SetTop(arrow, 10);
            Children.Add(arrow);

            // White space at extreme right
            Rectangle transparent = new Rectangle { Height = 1, Width = 1, Fill = Brushes.Transparent };
            // A 1 by 1 transparent rectangle at exactly (Width, Height), so the canvas content
            // reaches its bottom-right corner even where nothing visible is drawn.
            SetLeft(transparent, Width);
            SetTop(transparent, Height);
            Children.Add(transparent);

            // Nodes
            AddNodesToChildren(minX, minY);

            // Links
            AddLinksToChildren();
        }

        /// <summary>
        /// Display warning if required information is missing.
        /// </summary>
        /// <returns>True if required information is missing, False otherwise.</returns>
        protected abstract bool RequiredInfoMissing();


        /// <summary>
        /// Assigns the menu to the Layout of each FullNetworkLayoutControl child and makes it open
        /// at the mouse pointer; other children are left alone.
        /// </summary>
        public void UpdateContextMenus(ContextMenu menu)
        {
            foreach (FrameworkElement element in Children)
            {
                // Network display
                if (element is FullNetworkLayoutControl)
                {
                    (((FullNetworkLayoutControl)element).Layout).ContextMenu = menu;
                    ((FullNetworkLayoutControl)element).Layout.ContextMenu.Placement = PlacementMode.MousePoint;
                }
            }
        }


        /// <summary>
        /// Updates content and enabled state of the open/close popups button, depending on the state of popups
        /// there are open and closed so far.
        /// </summary>
        public void SetOpenPopupsButtonState()
        {
            // Without a button there is no label to update.
            if (BtnOpenPopups == null) return;

            int countOpen = 0;
            int countClosed= 0;

            foreach (UIElement visualElement in Children)
            {
                // Only link canvases are counted; node and other elements are skipped.
                if (!(visualElement is SimpleDisplayLinkCanvas link)) continue;

                // We need to test for Text here, the popupButton object may be the button in case the text is null and the button content is an image
                var iCount = (!string.IsNullOrEmpty(link.Text) && link.Text != "NA" && link.Text != "N/A")
                    || !string.IsNullOrEmpty(link.SuperRunText)
                    || (link.popupButton != null && link.popupButton.Content is Image);
                // A link counts only if it shows a real value (not empty, "NA" or "N/A"), has
                // superscript text, or has an image button; uncounted links do not affect the
                // label.
                if (!iCount) continue;

                // A link whose popup object exists is taken as open.
                if (link.popup != null)
                    countOpen++;
                else
                    countClosed++;
            }

            // For example, 3 counted links with 2 open and 1 closed give "open all"; 0 counted
            // links also give "open all"; only when every counted link is open does it become
            // "close all".
            BtnOpenPopups.ToolTip = null;

            // Rely on the GUI design to translate the button labels.
            if (countClosed != 0 || countOpen == 0)
            {
                ((TextBlock)BtnOpenPopups.Content).Inlines.Clear();
                ((TextBlock)BtnOpenPopups.Content).Inlines.Add(new Run(TryFindResource("stringOpenPopupsButtonOpenAll") as string));
                BtnOpenPopups.IsEnabled = true;
                // OnOpenPopupsClick passes this Tag as shouldOpenPopups, so true means the next
                // click opens all popups.
                BtnOpenPopups.Tag = true;
            }
            else
            {
                ((TextBlock)BtnOpenPopups.Content).Inlines.Clear();
                ((TextBlock)BtnOpenPopups.Content).Inlines.Add(new Run(TryFindResource("stringOpenPopupsButtonCloseAll") as string));
                // False makes the next click close all open info popups.
                BtnOpenPopups.Tag = false;
                BtnOpenPopups.IsEnabled = true;
            }
        }

        /// <summary>
        /// Returns null rather than an empty list when nothing is captured; RestorePopups accepts
        /// null and returns at once. A link canvas with a stored offset is saved with that offset.
        /// An open info popup is saved under its creator, with its current position taken relative
        /// to the creator's anchor.
        /// </summary>
        public List<SimpleDisplayLinkPopupInfo> CapturePopupState()
        {
            List<SimpleDisplayLinkPopupInfo> popupCreatorsOpenInfo = null;

            foreach (System.Windows.UIElement child in Children)
            {
                if (child is SimpleDisplayLinkCanvas network_link_display_canvas)
                {
                    if (network_link_display_canvas.PopupLocRelToAnchor.HasValue)
                    {
                        // The list is created lazily on the first entry, which is why the result
                        // can be null.
                        popupCreatorsOpenInfo ??= new List<SimpleDisplayLinkPopupInfo>();
                        popupCreatorsOpenInfo.Add(new SimpleDisplayLinkPopupInfo(network_link_display_canvas, network_link_display_canvas.PopupLocRelToAnchor.Value, network_link_display_canvas.CanvasInfoPopUpZIndex));
                    }
                }
                else if (child is CanvasInfoPopup info_popup)
                {
                    popupCreatorsOpenInfo ??= new List<SimpleDisplayLinkPopupInfo>();
                    // The offset is the popup's dynamic position minus the creator's anchor; for
                    // example DynMoveX 250 with AnchorPoint.X 200 gives X 50.
                    popupCreatorsOpenInfo.Add(new SimpleDisplayLinkPopupInfo(info_popup.popupCreator, new System.Windows.Point(info_popup.DynMoveX - info_popup.popupCreator.AnchorPoint.X, info_popup.DynMoveY - info_popup.popupCreator.AnchorPoint.Y), info_popup.popupCreator.CanvasInfoPopUpZIndex));
                }
            }

            return popupCreatorsOpenInfo;
        }

        /// <summary>
        /// Entries are handled in list order, and each one's 1-based position becomes the
        /// PopupZIndex of the element it matches. OpenPopups later opens popups in ascending
        /// PopupZIndex, so the saved order is kept. Each entry is first matched directly against
        /// popup creators, then, for network displays, through the legs of hidden sites.
        /// </summary>
        public void RestorePopups(List<SimpleDisplayLinkPopupInfo> sLinksToOpenPopups)
        {
            if (sLinksToOpenPopups == null) return;

                int popupsZIndex = 0;
                int replacedLinks = 0;

                foreach (var pc in sLinksToOpenPopups)
                {
                    // The first entry gets 1, the second 2, and so on, whether or not it is
                    // matched.
                    popupsZIndex++;

                    foreach (System.Windows.UIElement child in Children)
                    {
                        if (!(child is PopupCreatorCanvas popupCreator)) continue;

                        // Built only to compare the identifying ids and orientations; the zero
                        // offset and z-index are not used.
                        var childInfo = new SimpleDisplayLinkPopupInfo(popupCreator, new System.Windows.Point(0.0, 0.0), 0);
                        // A creator matches when start id, start orientation, end id and end
                        // orientation are all equal to the saved ones.
                        if (childInfo.StartId == pc.StartId && childInfo.StartOrientation == pc.StartOrientation && childInfo.EndId == pc.EndId && childInfo.EndOrientation == pc.EndOrientation)
                        {
                            popupCreator.PopupLocRelToAnchor = pc.PopupLocRelToText;
                            popupCreator.PopupZIndex = popupsZIndex;
                            popupCreator.CanvasInfoPopUpZIndex = pc.CanvasInfoPopUpZIndex;
                            replacedLinks++;
                            // Only the first matching creator takes the saved state.
                            break;
                        }
                    }

                    // The two counters are equal only when every entry so far, this one included,
                    // has been matched; otherwise the hidden-site search below runs.
                    if (popupsZIndex == replacedLinks) continue;

                    // Links to sites hidden from the display are matched through the legs of the hidden sites
                    foreach (System.Windows.UIElement child in Children)
                    {
                        if (!(child is SimpleDisplayLinkCanvas casted_link_child)) continue;
                        // Only links drawn by a NetworkDisplay can be matched through hidden
                        // sites.
                        if (!(casted_link_child.parentDisplay is NetworkDisplay networkDisplay)) continue;

                        bool restored;

                        // With the route shown as part of the network, the hidden sites are those
                        // off the route. The saved entry has no start and ends at the connected
                        // leg, while the live link starts at the hidden site's leg. In the other
                        // mode this is reversed.
                        if (networkDisplay.ShowRouteAsPartOfNetwork)
                        {
                            // Stays empty when the display has neither Route nor Routes, so every
                            // network site then counts as hidden.
                            IEnumerable<NetworkSite> networkSitesOnRoute = new List<NetworkSite>();
                            if (networkDisplay.Route != null)
                                networkSitesOnRoute = networkDisplay.Route.SortedNwSites_Distinct.OrderBy(s => s.Site.Position);
                            else if (networkDisplay.Routes != null)
                                networkSitesOnRoute = networkDisplay.Routes.SelectMany(r => r.SortedNwSites_Distinct).Distinct().OrderBy(s => s.Site.Position);

                            restored = RestoreHiddenLinkPopup(casted_link_child, pc, popupsZIndex,
                                networkDisplay.Network.SortedNetworkSites.Where(n => !networkSitesOnRoute.Contains(n)),
                                (leg, connectedLeg) =>
                                    leg.NetworkSite.Site.Site_id.ToString() == casted_link_child.StartNode?.InternalId
                                    && leg.Orientation == casted_link_child.StartOrientation
                                    && connectedLeg.NetworkSite.Site.Site_id.ToString() == casted_link_child.EndNode?.InternalId
                                    && connectedLeg.Orientation == casted_link_child.EndOrientation
                                    && pc.StartId == null
                                    && pc.StartOrientation == default(enumSILegOrientations)
                                    && pc.EndId == connectedLeg.NetworkSite.Site.Site_id.ToString()
                                    && pc.EndOrientation == connectedLeg.Orientation);
                        }
                        else
                        {
                            // Here the hidden sites are the network sites that
                            // FindVisibleNetworkSites does not return.
                            IEnumerable<NetworkSite> visibleNetworkSites = networkDisplay.FindVisibleNetworkSites();

                            restored = RestoreHiddenLinkPopup(casted_link_child, pc, popupsZIndex,
                                networkDisplay.Network.SortedNetworkSites.Where(n => !visibleNetworkSites.Contains(n)),
                                (leg, connectedLeg) =>
                                    leg.NetworkSite.Site.Site_id.ToString() == pc.StartId
                                    && leg.Orientation == pc.StartOrientation
                                    && connectedLeg.NetworkSite.Site.Site_id.ToString() == pc.EndId
                                    && connectedLeg.Orientation == pc.EndOrientation
                                    && casted_link_child.StartNode == null
                                    && casted_link_child.StartOrientation == default(enumSILegOrientations)
                                    && casted_link_child.EndNode.InternalId == connectedLeg.NetworkSite.Site.Site_id.ToString()
                                    && casted_link_child.EndOrientation == connectedLeg.Orientation);
                        }

                        // Stops at the first link that takes the saved state, so one entry
                        // restores at most one popup.
                        if (restored)
                        {
                            replacedLinks++;
                            break;
                        }
                    }
                }
        }

        /// <summary>
        /// Walks the hidden sites, then each site's sorted legs, then each leg's connected legs.
        /// The first pair the predicate accepts gets the saved offset, the given z-index and the
        /// info-popup z-index copied onto the link. Returns false when there are no hidden sites or
        /// no pair matches, leaving the link unchanged.
        /// </summary>
        private static bool RestoreHiddenLinkPopup(SimpleDisplayLinkCanvas link, SimpleDisplayLinkPopupInfo pc, int popupsZIndex, IEnumerable<NetworkSite> hiddenNetworkSites, Func<NetworkLeg, NetworkLeg, bool> legsMatch)
        {
            foreach (NetworkSite networkSite in hiddenNetworkSites)
            {
                foreach (NetworkLeg leg in networkSite.SortedNetworkLegs)
                {
                    foreach (NetworkLeg connectedLeg in leg.ConnectedLegs)
                    {
                        if (!legsMatch(leg, connectedLeg)) continue;

                        link.PopupLocRelToAnchor = pc.PopupLocRelToText;
                        link.PopupZIndex = popupsZIndex;
                        link.CanvasInfoPopUpZIndex = pc.CanvasInfoPopUpZIndex;
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// CommandParameter is the display set in CreatePopupDisplayBlueText, and Tag is the bool
        /// set by SetOpenPopupsButtonState; the casts throw if either is missing.
        /// </summary>
        protected void OnOpenPopupsClick(object sender, RoutedEventArgs e)
        {
            OpenPopups((SimpleDisplay)((Button)sender).CommandParameter, (bool)((Button)sender).Tag);
        }

        /// <summary>
        /// Works on the children of the given display, but calls SetOpenPopupsButtonState on this
        /// instance afterwards. The wait cursor covers the whole pass and is then replaced by the
        /// saved cursor.
        /// </summary>
        public void OpenPopups(SimpleDisplay display, bool shouldOpenPopups)
        {
            // Override the cursor temporary to a wait cursor
            sCursorState = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            List<PopupCreatorCanvas> popupCreators = new List<PopupCreatorCanvas>();

            foreach (UIElement visualElement in display.Children)
            {
                if (shouldOpenPopups)
                {
                    // When opening, only popup creators that have a button and no popup open yet
                    // are collected.
                    if (!(visualElement is PopupCreatorCanvas castedVisualElement)) continue;
                    if (castedVisualElement.popupButton == null) continue;
                    if (castedVisualElement.popup != null) continue;

                    // Links without a value only get a popup when they carry a superscript text
                    if (visualElement is SimpleDisplayLinkCanvas link)
                    {
                        // A link whose text is exactly "NA" is skipped unless it has superscript
                        // text.
                        if (link.Text != null && link.Text.Equals("NA") && string.IsNullOrEmpty(link.SuperRunText)) continue;
                    }

                    popupCreators.Add(castedVisualElement);
                }
                else if (visualElement is CanvasInfoPopup infoPopUp)
                {
                    // When closing, the creators are reached through the info popups that are
                    // currently children.
                    popupCreators.Add(infoPopUp.popupCreator);
                }
            }

            if (shouldOpenPopups)
            {
                // Opening in ascending PopupZIndex keeps the order set by RestorePopups or by the
                // last close-all; OrderBy keeps child order for equal values.
                foreach (PopupCreatorCanvas popupCreatorCanvas in popupCreators.OrderBy(l => l.PopupZIndex))
                    popupCreatorCanvas.OpenPopup();
            }
            else
            {
                // Before closing, each open popup gets PopupZIndex 1, 2, 3 in child order, so a
                // later open-all reopens them in that order.
                int zIndex = 1;

                foreach (PopupCreatorCanvas p in popupCreators)
                {
                    if (p.popup != null)
                    {
                        p.PopupZIndex = zIndex++;
                        p.popup.closePopup();
                    }
                }
            }
            
            // Updates the label and Tag so that the next click does the reverse.
            SetOpenPopupsButtonState();
            
            // Revert to old mouse cursor.
            Mouse.OverrideCursor = sCursorState;
        }

        /// <summary>
        /// Opens popups automatically once, only when FirstRun and OpenAllPopups are both true and
        /// the subclass allows popups. On an early return FirstRun stays true, so a later call can
        /// still open them.
        /// </summary>
        public void OnButtonLoaded()
        {
            if (!FirstRun || !OpenAllPopups) return;

            if (!PopupsEnabled()) return;

            List<PopupCreatorCanvas> popupCreatorsSorted = new List<PopupCreatorCanvas>();

            foreach (UIElement child in Children)
            {
                PopupCreatorCanvas castedChild = (child as PopupCreatorCanvas);
                // Also excludes creators whose popup button is disabled; popups are then opened in
                // child order.
                if (castedChild is PopupCreatorCanvas && castedChild.PopupButtonEnabled && castedChild.popupButton != null)
                    popupCreatorsSorted.Add(castedChild);
            }

            foreach (PopupCreatorCanvas pc in popupCreatorsSorted)
            {
                if (pc.popupButton != null)
                    pc.OpenPopup();
            }
            FirstRun = false;
        }


        /// <summary>
        /// Gets whether display allows popups.
        /// </summary>
        /// <returns>True if popups enabled, False otherwise</returns>
        public abstract bool PopupsEnabled();

        /// <summary>
        /// Gets whether display allows highlights.
        /// </summary>
        /// <returns>True if highlights enabled, False otherwise</returns>
        public abstract bool HighlightsEnabled();

        /// <summary>
        /// Adds a key only once, so the first text stored for a key is kept. The text comes from
        /// resource "reportNetworkDisplayFootnote_" plus the key, and is null when that resource is
        /// missing. The parameter hides the fnDict field.
        /// </summary>
        protected void addFootnote(SortedDictionary<string, string> fnDict, string key)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkDisplayFootnote_{0}", key)) as string);
        }

        /// <summary>
        /// Stores under key but looks up the text by keyName; for example key "3" with keyName "X"
        /// stores resource "reportNetworkDisplayFootnote_X" under "3".
        /// </summary>
        protected void addFootnote(SortedDictionary<string, string> fnDict, string key, string keyName)
        {
            if (!fnDict.ContainsKey(key))
                fnDict.Add(key, TryFindResource(string.Format("reportNetworkDisplayFootnote_{0}", keyName)) as string);
        }

        /// <summary>
        /// Only sets HasNAMovClass; no footnote text is added here.
        /// </summary>
        public void AddPopupMovClassNAFootnote()
        {
            HasNAMovClass = true;
        }

        /// <summary>
        /// Writes the note and the open/close-all button into the paragraph named
        /// "MovementDisplayNotePara" of the report. It also restores popup state from
        /// sLinksToOpenPopups. The ids in the first case group get the popup-icons note and those
        /// in the second the value-labels note. Any other id, or popupButtonBlocked set to true,
        /// gives no note.
        /// </summary>
        public void CreatePopupDisplayBlueText(FlowDocument displayreport, List<SimpleDisplayLinkPopupInfo> sLinksToOpenPopups, bool AddSpacingCR = false, bool showBlueText = true, bool popupButtonBlocked = false)
        {
            // Read before the PopupsEnabled check, so MovementDisplayInfo must already be set.
            int movementDisplayId = MovementDisplayInfo.Movementdisplay_id;

            if (!PopupsEnabled()) return;

            Paragraph textnote = displayreport.FindName("MovementDisplayNotePara") as Paragraph;
            // A report without that named paragraph gets no note, no restored popups and no
            // button.
            if (textnote == null) return;

            textnote.Foreground = displayreport.FindResource("brushTextBlockNote") as Brush;

            textnote.Inlines.Clear();
            Run rundns = null;

            switch (movementDisplayId)
            {
                case 2:
                case 5:
                case 6:
                case 14:
                case 15:
                case 23:
                case 32:
                case 37:
                case 53:
                {
                    if (!popupButtonBlocked)
                        rundns = new Run((string)displayreport.TryFindResource("movementDisplayNote_PopupIcons"));
                    break;
                }
                case 1:
                case 3:
                case 4:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                case 22:
                case 24:
                case 25:
                case 26:
                case 29:
                case 31:
                case 33:
                case 34:
                case 35:
                case 36:
                case 38:
                case 39:
                case 40:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                case 47:
                case 48:
                case 49:
                case 50:
                case 51:
                case 52:
                {
                    if (!popupButtonBlocked)
                        rundns = new Run((string)displayreport.TryFindResource("movementDisplayNote_ValueLabels"));
                    break;
                }
            }

            // With no note text, both the spacing line and the note are skipped.
            if (rundns != null)
            {
                if (AddSpacingCR)
                    textnote.Inlines.Add(new Run("\n"));

                // With showBlueText false, everything in the paragraph is cleared, including the
                // spacing line just added.
                if (showBlueText)
                    textnote.Inlines.Add(rundns);
                else
                    textnote.Inlines.Clear();
            }

            // Restores the z-index fields before the button is created, so its first label already
            // reflects the restored state.
            RestorePopups(sLinksToOpenPopups);

            // Trailing spacing: two line breaks after a shown note; when the note is hidden, a
            // single break only for a network-routes report.
            if (showBlueText)
                textnote.Inlines.Add(new Run("\n\n"));
            else if (displayreport.GetType() == typeof(AlroVex.SI.UI.ReportFragments.NetworkRoutesReportFragments.NetworkRoutesDisplayFlowDoc))
                textnote.Inlines.Add(new Run("\n"));

            // A new button replaces the field on each call; CommandParameter carries this display
            // to OnOpenPopupsClick.
            BtnOpenPopups = new Button
            {                             
                CommandParameter = this,
                IsEnabled = true,
                Name = "OpenAllPopupsBtn",
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Right,
                Content = new TextBlock(new Run(TryFindResource("stringOpenPopupsButtonOpenAll") as string)) { Margin = new Thickness(10.0, 0.0, 10.0, 0.0) },
                Style = displayreport.TryFindResource("styleSIButtonInDialog") as Style
            };

            BtnOpenPopups.Click += OnOpenPopupsClick;
            textnote.Inlines.Add(BtnOpenPopups);

            // SetOpenPopupsButtonState enables the button in both branches, so the next line must
            // come after it for a blocked button to stay disabled.
            SetOpenPopupsButtonState();
            BtnOpenPopups.IsEnabled = !popupButtonBlocked;
        }

        /// <summary>
        /// The <see cref="MovementDisplayInfo" />property's name.
        /// </summary>
        public static readonly DependencyProperty MovementDisplayInfoProperty =
            DependencyProperty.Register(nameof(MovementDisplayInfo), typeof(Res_movementdisplay), typeof(SimpleDisplay),
                new PropertyMetadata((s, e) => { ((SimpleDisplay)s).OnMovementDisplayInfoChanged(e); }));

        /// <summary>
        /// Setting a new value runs the change callback, and so Refresh, inside SetValue, before
        /// _IsInputData is updated. WPF bindings and styles call SetValue directly and do not go
        /// through this setter.
        /// </summary>
        public Res_movementdisplay MovementDisplayInfo
        {
            get => (Res_movementdisplay)GetValue(MovementDisplayInfoProperty);
            set
            {
                SetValue(MovementDisplayInfoProperty, value);
                _IsInputData = MovementDisplayInfo.Movementdisplay_group_id == 5;
            }
        }

        /// <summary>
        /// True exactly when the movement display's group id is 5; it is kept only through the
        /// MovementDisplayInfo setter.
        /// </summary>
        protected bool _IsInputData;

        /// <summary>
        /// WPF calls this only when the value actually changes; it rebuilds the whole canvas.
        /// </summary>
        private void OnMovementDisplayInfoChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// Registered without metadata, so it defaults to false and has no change callback.
        /// </summary>
        public static readonly DependencyProperty bHasUserSpecifiedCapacityAdjProperty =
            DependencyProperty.Register(
                "bHasUserSpecifiedCapacityAdj",
                typeof(Boolean),
                typeof(NetworkDisplay),
                null);

        public Boolean bHasUserSpecifiedCapacityAdj
        {
            get => (Boolean)GetValue(bHasUserSpecifiedCapacityAdjProperty);
            set => SetValue(bHasUserSpecifiedCapacityAdjProperty, value);
        }

        /// <summary>
        /// The <see cref="MCClass" />property's name.
        /// </summary>
        public static readonly DependencyProperty MCClassProperty =
            DependencyProperty.Register(nameof(MCClass), typeof(int), typeof(SimpleDisplay),
                new PropertyMetadata((s, e) => { ((SimpleDisplay)s).OnMCClassChanged(e); }));

        /// <summary>
        /// Changes call Refresh. The value 0 is treated specially in the heading text, and values
        /// of 6 or less always use the resource names.
        /// </summary>
        public int MCClass
        {
            get => (int)GetValue(MCClassProperty);
            set => SetValue(MCClassProperty, value);
        }

        private void OnMCClassChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// The <see cref="ShowArrivalValuesProperty" />property's name.
        /// </summary>
        public static readonly DependencyProperty ShowArrivalValuesProperty =
            DependencyProperty.Register(nameof(ShowArrivalValues), typeof(bool), typeof(NetworkDisplay),
                new PropertyMetadata((s, e) => { ((NetworkDisplay)s).OnShowArrivalValuesChanged(e); }));

        /// <summary>
        /// The change callback casts the owner to NetworkDisplay and then calls Refresh.
        /// </summary>
        public bool ShowArrivalValues
        {
            get => (bool)GetValue(ShowArrivalValuesProperty);
            set => SetValue(ShowArrivalValuesProperty, value);
        }

        /// <summary>
        /// The <see cref="ShowInputValuesProperty" />property's name.
        /// </summary>
        public static readonly DependencyProperty ShowInputValuesProperty =
            DependencyProperty.Register(nameof(ShowInputValues), typeof(bool), typeof(NetworkDisplay),
                new PropertyMetadata((s, e) => { ((NetworkDisplay)s).OnShowInputValuesChanged(e); }));

        /// <summary>
        /// Same as ShowArrivalValues: the change callback casts to NetworkDisplay and calls
        /// Refresh.
        /// </summary>
        public bool ShowInputValues
        {
            get => (bool)GetValue(ShowInputValuesProperty);
            set => SetValue(ShowInputValuesProperty, value);
        }

        public abstract bool DriveOnLeft { get; }

        private void OnShowArrivalValuesChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        private void OnShowInputValuesChanged(DependencyPropertyChangedEventArgs e)
        {
            Refresh();
        }

        /// <summary>
        /// False unless a subclass overrides it.
        /// </summary>
        public virtual bool UseButtonIcons => false;

        /// <summary>
        /// The converter that gives the arrows of this display their colour and thickness.
        /// </summary>
        public Classes.MovementDisplayArrowColorConverter MovementArrowColorConverter { get; } = new Classes.MovementDisplayArrowColorConverter();

        /// <summary>
        /// Sets the "\n\n"-prefixed movement-class heading in the run named "movementClassName" and
        /// applies a style chosen by type. Type 0 is for site reports, 1 for network, 2 for route
        /// or network-routes, and 3 for assign-movement reports. Any other type leaves the style
        /// unchanged and uses the resource text.
        /// </summary>
        protected void AddMCTextBlock(int type, FlowDocument flowdoc)
        {
            Run networkSiteName;

            // Each cast is null unless the document is of that type, so a mismatched type and
            // document give an empty text and fall back to the resource text.
            var sim = flowdoc as SiteSimpleDisplayFlowDoc;
            var network = flowdoc as NetworkDisplayFlowDoc;
            var routesNetwork = flowdoc as NetworkRoutesDisplayFlowDoc;
            var route = flowdoc as RouteDisplayFlowDoc;
            var movementdisplay  = flowdoc as AssignMovementDisplayFlowDoc;
            string mcText = "";

            networkSiteName = flowdoc.FindName("movementClassName") as Run;
            // Without the named run there is nowhere to write, so nothing else is done.
            if (networkSiteName == null) return;

            switch (type)
            {
                case 0:
                    if (sim != null)
                    {
                        // For a site, the class name comes from the site's own included classes;
                        // MCClass 0 uses the resource "mc_name_0_special".
                        if (MCClass != 0)
                            mcText = sim.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass) is { } simClass ? "Movement Class: " + simClass.Name_ForDisplay : "";
                        else
                            mcText = TryFindResource("mc_name_0_special") as string;
                    }
                    networkSiteName.Style = TryFindResource("outputReportStyleParagraphSiteName") as Style;
                    break;
                case 1:
                    if (network != null)
                    {
                        // A selected site takes priority over the network-wide name.
                        if (network.SelectedNetworkSite != null)
                        {
                            if (MCClass != 0)
                                mcText = network.SelectedNetworkSite.Site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass) is { } networkClass ? "Movement Class: " + networkClass.Name_ForDisplay : "";
                            else
                                mcText = TryFindResource("mc_name_0_special") as string;
                        }
                        else if (network.Network != null)
                        {
                            mcText = GetMovementClassText(network.Network.NetworkSites.Select(n => n.Site));
                        }
                    }
                    networkSiteName.Style = TryFindResource("outputReportStyleParagraphSiteNameNetwork") as Style;
                    break;
                case 2:
                    if (route != null)
                    {
                        // A route report uses only the route's sites; a network-routes report uses
                        // every sorted site of the network.
                        if (route.Route != null)
                            mcText = GetMovementClassText(route.Route.RouteNwSites.Select(n => n.NetworkSite.Site));
                    }
                    else if (routesNetwork != null && routesNetwork.Routes != null)
                    {
                        mcText = GetMovementClassText(routesNetwork.Network.SortedNetworkSites.Select(s => s.Site));
                    }
                    networkSiteName.Style = TryFindResource("outputReportStyleParagraphSiteNameRoute") as Style;
                    break;
                case 3:
                    // Uses the sites of the assign scheme's network.
                    if (movementdisplay != null && movementdisplay.AssignScheme != null)
                        mcText = GetMovementClassText(movementdisplay.AssignScheme.Network.NetworkSites.Select(n => n.Site));
                    networkSiteName.Style = TryFindResource("outputReportStyleParagraphSiteNameScheme") as Style;
                    break;
            }

            // An empty text falls back to the generic resource name for MCClass.
            if (mcText.Equals(""))
                mcText = GetMovementClassResourceText();

            networkSiteName.Text = "\n\n" + mcText;
        }

        /// <summary>
        /// Gets the movement class name shared by all sites, or the generic movement class name if the sites name it differently.
        /// </summary>
        private string GetMovementClassText(IEnumerable<AlroVex.SI.Data.Site> sites)
        {
            // MCClass 6 or below, including 0, skips the site lookup and uses the resource name.
            if (MCClass <= 6) return GetMovementClassResourceText();

            AlroVex.SI.Data.Site site = sites.FirstOrDefault(n => n.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass) != null);
            // No site has the class, so an empty string is returned, which AddMCTextBlock replaces
            // with the resource name.
            if (site == null) return "";

            string name = site.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass).Name_ForDisplay;

            // Only sites that include the class are compared. For example, with MCClass 8 and two
            // sites both naming it "Buses", the result is "Movement Class: Buses"; if one names it
            // differently, the resource name is used.
            if (sites.Where(n => n.IncludedMovementClassesWithAllMC.Any(m => m.MC_class == MCClass)).All(n => n.IncludedMovementClassesWithAllMC.FirstOrDefault(m => m.MC_class == MCClass).Name_ForDisplay.Equals(name)))
                return "Movement Class: " + name;

            return GetMovementClassResourceText();
        }

        private string GetMovementClassResourceText()
        {
            // Class 0 has its own resource with no "Movement Class: " prefix.
            if (MCClass == 0)
                return TryFindResource("mc_name_0_special") as string;

            // The resource key is "mc_name_" plus the number, for example "mc_name_3"; a missing
            // resource leaves just "Movement Class: ".
            return "Movement Class: " + TryFindResource("mc_name_" + MCClass.ToString())?.ToString();
        }

        /// <summary>
        /// Set by AddPopupMovClassNAFootnote; not reset by Clear.
        /// </summary>
        public bool HasNAMovClass { get; set; }
        /// <summary>
        /// Override this method to show ped movements in LinkControl.
        /// </summary>
        public virtual bool ShowPedMovements => false;

        /// <summary>
        /// Displays the MC with parameters specific to the view.
        /// </summary>
        public abstract void DisplayMC(FlowDocument doc);

        /// <summary>
        /// Returns an empty string unless a subclass overrides it.
        /// </summary>
        public virtual string GetInputMovementODMCTextValue(Movement_vehicle_od_mc movementODMCInput)
        {
            return "";
        }

        public virtual string GetInputMovementODTextValue(Movement_vehicle_od movementODInput)
        {
            return "";
        }

        public abstract string GetMovementTextValue(Output_movement_vehicle_od movementOutput);

        public abstract string GetMovementODMCTextValue(Output_movement_vehicle_od_mc movementODMCOutput);

        public abstract string GetPedMovementTextValue(Output_movement_ped pedMovementOutput);

        public abstract System.Windows.Media.Brush GetMovementArrowColour(Output_movement_vehicle_od movementOutput);

        public abstract System.Windows.Media.Brush GetMovementODMCArrowColour(Output_movement_vehicle_od_mc movementODMCOutput);

        public abstract System.Windows.Media.Brush GetPedMovementArrowColour(Output_movement_ped pedMovementOutput);

        /// <summary>
        /// Black unless a subclass overrides it.
        /// </summary>
        public virtual System.Windows.Media.Brush GetInputMovementODTextColour(Movement_vehicle_od movementODInput)
        {
            return System.Windows.Media.Brushes.Black;
        }

        public abstract string GetPopupTitle();

        /// <summary>
        /// Export button.
        /// </summary>
        public void ExportDisplay()
        {
            // Passes the element's Name along with the display to the exporter.
            DisplayExporter.ExportDisplay(this, Name);
        }
    }
}
