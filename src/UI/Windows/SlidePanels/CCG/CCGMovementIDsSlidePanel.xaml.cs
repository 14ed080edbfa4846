/*
 * Shows the sites of the current CCG as a grid of SiteDisplay2 controls inside zoomAndPanControl,
 * one display per network site, ordered into rows by vertical layout position and left to right
 * within each row. A CCG change rebuilds dispCollection, and Refresh then copies that list into
 * the shared UniformGrid and scales it to fit. A change of editing mode swaps every display
 * between view and edit templates before refreshing. Setting SelectedMovement marks the matching
 * movement on the display of its site. Losing focus on a quick input target clears highlight state
 * on every site, and both focus changes are re-raised through the two public events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using AlroVex.SI.Data;
using AlroVex.SI.UI.Controls;
using XS = AlroVex.SI.UI.Extension.ExtensionMethods;
using AlroVex.SI.UI.Extension;
using System.Windows.Media.Converters;
using AlroVex.SI.Resources;


namespace AlroVex.SI.UI.Windows.SlidePanels.CCG
{
    public partial class CCGMovementIDsSlidePanel : CCGBasedSlidePanel
    {
        #region Private members

        /// <summary>
        /// Built only in OnCCGChanged and read by Refresh, highlighting and template switching, so
        /// its order is the order in which the displays appear in the grid.
        /// </summary>
        private List<SiteDisplay2> dispCollection = new();
        /// <summary>
        /// One panel is reused across refreshes. Refresh empties it before re-adding the displays,
        /// because WPF does not allow an element that is already in a panel's children to be added
        /// again.
        /// </summary>
        private UniformGrid layoutPanel = new UniformGrid() { Margin = new Thickness(5) };

        #endregion


        #region Constructor

        public CCGMovementIDsSlidePanel()
        {
            InitializeComponent();
        }

        #endregion


        #region Override of CCGChanged

        public override void OnCCGChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnCCGChanged(e);

            // With no CCG, Refresh only empties the grid, and dispCollection keeps its old
            // displays until the next non-null CCG arrives.
            if (this.CCG == null)
            {
                Refresh();
                return;
            }

            // OrderSites is lazy, so it runs while the loops below iterate it. The groups are
            // flattened into dispCollection, so only the resulting order reaches the grid.
            var vuGroups = OrderSites(this.CCG.SortedNetworkSites);

            dispCollection.Clear();
            foreach (IEnumerable<NetworkSite> vu in vuGroups)
                foreach (NetworkSite n in vu)
                {
                    // Sites with a running pedestrian diagonal hide both the intersection ID and
                    // the site-type icon.
                    var vj = new SiteDisplay2
                             {
                                 Site = n.Site,
                                 SiteCentreTemplate = (DataTemplate)FindResource("MovementIDSiteTemplate"),
                                 ItemTemplateSelector = (DataTemplateSelector)FindResource("MovementIDLegTemplateSelector"),
                                 ShowIntersectionId = !n.Site.HasRunningPedDiagonal,
                                 ShowSiteTypeIcon = !n.Site.HasRunningPedDiagonal
                             };

                    // Initial (lite) version ...
                    vj.ItemTemplate = (DataTemplate)FindResource("MovementIDViewLegTemplate");
                    // With the selector cleared, ItemTemplate alone is left to choose the leg
                    // template.
                    vj.ItemTemplateSelector = null;
                    vj.SiteCentreTemplate = (DataTemplate)FindResource("MovementIDSiteTemplate");

                    dispCollection.Add(vj);
                }
            
            Refresh();
        }

        #endregion


        #region Customised ordering

        private IEnumerable<IEnumerable<NetworkSite>> OrderSites(IEnumerable<NetworkSite> networkSites)
        {
            // With fewer than two sites nothing is yielded, so dispCollection ends up empty and no
            // site is shown.
            if (networkSites.Count() < 2) yield break;                  // Not enough sites

            NetworkSite[] lr = networkSites.OrderBy(
                                               ns => ns.LayoutY).ToArray();

            // deltas[i] is the vertical gap between the i-th and (i+1)-th site in LayoutY order.
            double[] deltas = new double[lr.Length - 1];

            for (int i = 0; i < deltas.Length; i++)
                deltas[i] = lr[i + 1].LayoutY - lr[i].LayoutY;

            // A gap of 220 layout units or more starts a new row.
            double[] largestGaps = deltas.Where(g => g >= 220).OrderByDescending(g => g).ToArray();

                // Every gap at or above 220 is in largestGaps, so this keeps each such index in
                // ascending order. An index i means that a row ends after lr[i].
                var xyz = 
                    deltas.
                     Select((g,i)=> new {gap=g, i}).
                     Where( gi => largestGaps.Contains(gi.gap));

            
            var ints = xyz.Select(_ => _.i).ToArray();
            
            int x = 0;
            
            // Example: LayoutY values 0, 100, 400, 450 and 900 give deltas 100, 300, 50 and 450,
            // and break indexes 1 and 3. The loop yields rows {0,100} and {400,450}, x becomes 4,
            // and the final yield adds {900}.
            for (int i = 0; i < ints.Count(); i++)
            {
                yield return lr.Skip(x).Take(ints[i]-x + 1).OrderBy(c => c.LayoutX);
                x = ints[i] + 1;
            }
            // The last row is whatever follows the final break, or all sites when no gap reaches
            // 220.
            yield return lr.Skip(x).OrderBy(c => c.LayoutX);
        }

        #endregion


        #region CCG Selection

        public object SelectedMovement
        {
            get => GetValue(SelectedMovementProperty);
            set => SetValue(SelectedMovementProperty, value);
        }

        public static DependencyProperty SelectedMovementProperty = DependencyProperty.Register("SelectedMovement", typeof(object), typeof(CCGMovementIDsSlidePanel),
                                                                               new PropertyMetadata(
                                                                                   delegate(DependencyObject s, DependencyPropertyChangedEventArgs e)
                                                                                   {
                                                                                       ((CCGMovementIDsSlidePanel)s).OnSelectedMovementChanged(e);
                                                                                   }));

        private void OnSelectedMovementChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateAdvancedHighlighting();
        }

        /// <summary>
        /// Needs a CCG with sites. A movement that is neither a pedestrian nor a vehicle movement,
        /// including null, leaves existing selections untouched.
        /// </summary>
        private void UpdateAdvancedHighlighting()
        {
            if (this.CCG?.SortedNetworkSites == null) return;

            if (SelectedMovement is Movement_ped vt)
            {
                // Finds the movement's site among the CCG's sites and picks the display showing
                // that site. All selections are cleared first, so afterwards at most one display
                // holds a selected movement.
                var s1 = dispCollection.FirstOrDefault(n => n.Site == this.CCG.SortedNetworkSites?.FirstOrDefault(m => m.Site == vt.Site)?.Site);
                ClearAdvancedSelection();
                if (s1 != null)
                    s1.SelectedItem = vt;
            }
            else if (SelectedMovement is Movement_vehicle_od vo)
            {
                var s1 = dispCollection.FirstOrDefault(n => n.Site == this.CCG.SortedNetworkSites?.FirstOrDefault(m => m.Site == vo.Site)?.Site);
                ClearAdvancedSelection();
                if (s1 != null)
                    s1.SelectedItem = vo;
            }
        }

        private void ClearAdvancedSelection()
        {
            foreach (var v in dispCollection)
                v.SelectedItem = null;
        }

        #endregion


        #region CCG Movement class

        public Movement_class MovementClass
        {
            get => (Movement_class)GetValue(MovementClassProperty);
            set => SetValue(MovementClassProperty, value);
        }

        public static DependencyProperty MovementClassProperty = DependencyProperty.Register("MovementClass", typeof(Movement_class), typeof(CCGMovementIDsSlidePanel),
                                                                                   new PropertyMetadata(Movement_class.All,
                                                                                       delegate (DependencyObject s, DependencyPropertyChangedEventArgs e)
                                                                                       {
                                                                                           ((CCGMovementIDsSlidePanel)s).OnMovementClassChanged(e);
                                                                                       }));

        /// <summary>
        /// Refresh re-adds the displays to the grid and rescales it.
        /// </summary>
        private void OnMovementClassChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateTemplateSelectorMC();
            Refresh();
        }

        private void UpdateTemplateSelectorMC()
        {
        }

        #endregion


        #region Rendering

        /// <summary>
        /// Templates are replaced on the existing displays rather than rebuilding them, so any
        /// SelectedItem set on them is not reset here.
        /// </summary>
        protected override void OnIsEditingChanged(DependencyPropertyChangedEventArgs e)
        {
            if(IsEditing)
            {
                foreach (SiteDisplay2 v in dispCollection)
                {
                    v.ItemTemplate = (DataTemplate)FindResource("MovementIDEditLegTemplate");
                    v.ItemTemplateSelector = null;
                    v.SiteCentreTemplate = (DataTemplate)FindResource("MovementIDEditSiteTemplate");
                }
            }
            else
            {
                foreach (SiteDisplay2 v in dispCollection)
                {
                    v.ItemTemplate = (DataTemplate)FindResource("MovementIDViewLegTemplate");
                    v.ItemTemplateSelector = null;
                    v.SiteCentreTemplate = (DataTemplate)FindResource("MovementIDSiteTemplate");
                }
            }

            Refresh();
        }

        public override void Refresh()
        {
            layoutPanel.Children.Clear();

            // When CCG is null the grid stays empty.
            if (this.CCG == null || dispCollection == null) return;
            
            foreach(SiteDisplay2 sd in dispCollection)
                layoutPanel.Children.Add(sd);
            
            // Any exception from ScaleToFit is swallowed, leaving the content in place at its
            // current zoom.
            zoomAndPanControl.Content = layoutPanel;
            try
            {
                zoomAndPanControl.ScaleToFit();
            }
            catch 
            {
                
            }
        }

        #endregion


        #region Event management

        /// <summary>
        /// Re-raise GotFocus and LostFocus from quick input targets with the original sender and
        /// arguments.
        /// </summary>
        public event RoutedEventHandler QuickInputTargetGotFocus;
        public event RoutedEventHandler QuickInputTargetLostFocus;

        private void QuickInputTarget_GotFocus(object sender, RoutedEventArgs e)
        {
            QuickInputTargetGotFocus?.Invoke(sender, e);
        }

        private void QuickInputTarget_LostFocus(object sender, RoutedEventArgs e)
        {
            QuickInputTargetLostFocus?.Invoke(sender, e);
            
            // Clears the highlight and diagonal-crossing state on every site of the CCG. Setting
            // SelectedMovement to null runs UpdateAdvancedHighlighting, which ignores null, so the
            // selections on the displays are not cleared here.
            foreach (NetworkSite vg in this.CCG.SortedNetworkSites)
            {
                vg.Site.CurrentLegItems_ForHighlight = null;
                this.SelectedMovement = null;
                vg.Site.IsDiagonalCrossingSelected = false;
            }
        }

        /// <summary>
        /// Reacts only to Tab or F2 pressed in a ScalableTextBox inside the sender.
        /// </summary>
        private void TemplatePart_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.OriginalSource is not ScalableTextBox tb) return;

            if(sender is not UIElement ctrl) return;

            if (e.Key != Key.Tab && e.Key != Key.F2) return;

            bool shift = (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift;

            // Enabled text boxes under the sender are split by tab index into a band below 100 and
            // a band from 100 upward. An empty band reports 0 as both its minimum and its maximum.
            var validTI = ctrl.FindChildren<ScalableTextBox>(b => b.IsEnabled).Select(b => KeyboardNavigation.GetTabIndex(b)).Where(i => i < 100).ToArray();
            var blackTI = ctrl.FindChildren<ScalableTextBox>(b => b.IsEnabled).Select(b => KeyboardNavigation.GetTabIndex(b)).Where(i => i >= 100).ToArray();

            int minTi = validTI.Count() == 0 ? 0 : validTI.Min();
            int maxTi = validTI.Count() == 0 ? 0 : validTI.Max();

            int minBk = blackTI.Count() == 0 ? 0 : blackTI.Min();
            int maxBk = blackTI.Count() == 0 ? 0 : blackTI.Max();

            int tabIndex = KeyboardNavigation.GetTabIndex(tb);

            // Returns unless Tab is pressed at the edge of the current box's band: the band
            // minimum with Shift, the maximum without. Example: with indexes 1, 2, 5, 100 and 101,
            // Tab in the box at 5 matches maxTi 5 and does not return, while Tab in the box at 2
            // returns.
            if (e.Key == Key.Tab && tabIndex != (tabIndex < 100 ? (shift ? minTi : maxTi) : (shift ? minBk : maxBk)))
                return;
        }

        #endregion

        /// <summary>
        /// Fits the content once the panel has loaded. Unlike in Refresh, an exception from
        /// ScaleToFit is not caught here.
        /// </summary>
        private void panel_Loaded(object sender, RoutedEventArgs e)
        {
            zoomAndPanControl.ScaleToFit();
        }
    }
}
