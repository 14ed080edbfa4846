using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    /// <summary> An abstract base class for single display nodes (used to show dialogs with data about single modelling objects). </summary>
    public abstract class SimpleDisplayNode : SimpleNode
    {
        /// <summary> A dependency property for the intersection ID. </summary>
        public static DependencyProperty IntersectionIdProperty;

        /// <summary> A dependency property for the truncated intersection ID (used in display). </summary>
        public static DependencyProperty IntersectionId_TruncatedProperty;

        /// <summary> A dependency property for the IsDuplicate status. </summary>
        public static DependencyProperty IsDuplicateProperty;

        /// <summary> Registers the dependency properties. </summary>
        static SimpleDisplayNode()
        {
            IntersectionIdProperty = DependencyProperty.Register("IntersectionId", typeof(string), typeof(SimpleDisplayNode),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SimpleDisplayNode)s).IntersectionIdChanged(e))));
            IntersectionId_TruncatedProperty = DependencyProperty.Register("IntersectionId_Truncated", typeof(string), typeof(SimpleDisplayNode), null);
            IsDuplicateProperty = DependencyProperty.Register("IsDuplicate", typeof(bool), typeof(SimpleDisplayNode),
                new PropertyMetadata(new PropertyChangedCallback((s, e) => ((SimpleDisplayNode)s).OnIsDuplicateChanged(e))));
        }

        /// <summary> constructor. </summary>
        /// <param name="parentDisplay"> Display that parents this node. </param>
        public SimpleDisplayNode(SimpleDisplay parentDisplay) : base(parentDisplay)
        {
            // IdPanel (left) contains siteIdBlock and siteTypeImage button
            siteIdBlock = new TextBlock
            {
                MaxWidth = 35,
                TextWrapping = TextWrapping.Wrap,
                TextTrimming = TextTrimming.None,
                TextAlignment = TextAlignment.Right,
                FontSize = 14
            };

            // Binding to this node through the subclass path triggers IntersectionIdChanged. That
            // callback fills IntersectionId_Truncated, which the text block below displays.
            SetBinding(IntersectionIdProperty, new Binding(IntersectionIdPath) { Source = this });
            siteIdBlock.SetBinding(TextBlock.TextProperty, new Binding("IntersectionId_Truncated") { Source = this });
            IdPanel.Children.Add(siteIdBlock);

            siteTypeImage = new Image
            {
                Width = 16,
                Height = 16
            };

            popupButton = new Button
            {
                Width = 19,
                Height = 19,
                Content = siteTypeImage,
                Style = Application.Current.Resources["LinkTextButton"] as Style   // Minimal button with no borders
            };

            popupButton.Click += siteTypeImageButton_Click;
            popupButton.Loaded += siteTypeImageButton_Loaded;
            IdPanel.Children.Add(popupButton);

            // This reads the property during construction, so it only has an effect if IsDuplicate
            // already holds true. Changes after construction are handled by OnIsDuplicateChanged.
            if (IsDuplicate)
            {
                siteIdBlock.Foreground = Brushes.Silver;
                siteIdBlock.Text += "*";

                // This picks up whatever node the base class has already set. The same silver
                // stroke is applied in OnIsDuplicateChanged when the property changes later.
                Shape shape = node as Shape;
                if (shape != null)
                   shape.Stroke = Brushes.Silver;
            }
            
            Loaded += SimpleDisplayNode_Loaded;
        }

        /// <summary> Event handler for when the display node has finished loading. <remarks> This routine moves popups attached to
        /// modelling objects and opens them in order of their popup depth. </remarks>  </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e">      Routed event information. </param>
        private void SimpleDisplayNode_Loaded(object sender, RoutedEventArgs e)
        {
            // Popups are only opened automatically when the display allows them and the site is a
            // pedestrian diagonal crossing. Network nodes that are not in the route are also
            // excluded.
            bool showPopups = parentDisplay.PopupsEnabled() && Site.IsPedDiagonalCrossing;
            if (this is NetworkDisplayNode)
                showPopups &= !((NetworkDisplayNode)this).NotInRoute;

            if (!showPopups)
                return;

            // Only a node that has its own anchored popup starts repositioning. It then moves
            // every anchored node in the display, not just itself.
            if (PopupLocRelToAnchor.HasValue)    // If a popup is attached to a modelling object, it must be moved
            {
                // Find all display nodes in this display that have a location relative to a modelling object
                List<SimpleDisplayNode> displayNodes = new List<SimpleDisplayNode>();
                foreach (UIElement child in parentDisplay.Children)
                {
                    if (child is SimpleDisplayNode node && node.PopupLocRelToAnchor.HasValue)
                    {
                        // The canvas location is recomputed from the anchor plus the stored
                        // offset. For example, an anchor at (100, 50) with an offset of (20, -10)
                        // gives (120, 40).
                        node.persistCanvasLocation.X = node.AnchorPoint.X + node.PopupLocRelToAnchor.Value.X;
                        node.persistCanvasLocation.Y = node.AnchorPoint.Y + node.PopupLocRelToAnchor.Value.Y;

                        // A node without a popup button stops the whole pass. Popups collected so
                        // far are not opened, and any remaining nodes are not repositioned.
                        if (node.popupButton == null)
                            return;

                        displayNodes.Add(node);
                    }
                }

                // Open popups in order of their popup depth
                using (IEnumerator<SimpleDisplayNode> displayNodesEnumerator = displayNodes.OrderBy(l => l.PopupZIndex).GetEnumerator())
                {
                    while (displayNodesEnumerator.MoveNext())
                    {
                        displayNodesEnumerator.Current.OpenPopup();
                    }
                }
            }
        }

        /// <summary> Event handler for when the site type/popup button has finished loading. </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e">      Routed event information. </param>
        public void siteTypeImageButton_Loaded(object sender, RoutedEventArgs e)
        {
            parentDisplay.OnButtonLoaded();
        }

        /// <summary> Site type image button click: Toggles launch and close of display popup. </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e">      Routed event information. </param>
        public void siteTypeImageButton_Click(object sender, RoutedEventArgs e)
        {
            // The body returns on its first pass, so this acts as a single check. If a popup is
            // open, the click closes it; otherwise, the click opens one.
            while (popup != null)
            {
                popup.closeButton_Click(sender, e);
                return;
            }

            OpenPopup();
        }

        /// <summary> Gets or sets the display node's path to the intersection identifier (defer to subclass). </summary>
        /// <value> The intersection identifier path. </value>
        protected abstract string IntersectionIdPath { get; }

        /// <summary> Gets or sets the intersection identifier. </summary>
        /// <value> The intersection identifier. </value>
        public string IntersectionId
        {
            get => (string)GetValue(IntersectionIdProperty);
            set => SetValue(IntersectionIdProperty, value);
        }

        protected void IntersectionIdChanged(DependencyPropertyChangedEventArgs e)
        {
            // Clearing the ID leaves the previous truncated text in place.
            if (IntersectionId == null)
                return;

            // Truncate long text
            string name = IntersectionId, truncName = IntersectionId;
            // The dependency property callback can run before the constructor has created the text
            // block, in which case no measurement is possible.
            if (siteIdBlock == null)
                return;

            FormattedText original = new FormattedText(IntersectionId,
                          System.Globalization.CultureInfo.CurrentCulture,
                          System.Windows.FlowDirection.LeftToRight,
                           new Typeface(siteIdBlock.FontFamily, siteIdBlock.FontStyle, siteIdBlock.FontWeight, siteIdBlock.FontStretch),
                          siteIdBlock.FontSize, Brushes.Black, VisualTreeHelper.GetDpi(siteIdBlock).PixelsPerDip);

            int keepCount = 1;
            while (true)
            {
                // Stops once the prefix would reach the second-to-last character, because the
                // truncated form (prefix, "..", last character) would then be no shorter than the
                // full text. A one- or two-character ID never enters the loop, so name and
                // truncName both stay equal to the full ID.
                if (keepCount >= IntersectionId.Length - 1)  // Give up
                    break;

                // Cut off the necessary amount of text and re-measure
                truncName = IntersectionId.Substring(0, keepCount) + ".." + IntersectionId.Substring(IntersectionId.Length - 1);
                // Creates a Formatted Text object
                FormattedText formatted = new FormattedText(truncName,
                              System.Globalization.CultureInfo.CurrentCulture,
                              System.Windows.FlowDirection.LeftToRight,
                               new Typeface(siteIdBlock.FontFamily, siteIdBlock.FontStyle, siteIdBlock.FontWeight, siteIdBlock.FontStretch),
                              siteIdBlock.FontSize, Brushes.Black, VisualTreeHelper.GetDpi(siteIdBlock).PixelsPerDip);

                // Leaves a 4-unit margin below MaxWidth (35), so text measuring 31 or wider is
                // rejected. At that point, name still holds the last candidate that fit, while
                // truncName holds the first one that did not.
                if (Math.Ceiling(formatted.Width) >= siteIdBlock.MaxWidth - 4)
                    break;

                name = truncName;
                keepCount++;
            }

            // The full text only needs to be narrower than MaxWidth minus 2. This is a looser
            // margin than the one used for the truncated candidates, so an ID can be shown in full
            // even though a shortened version of the same width would have been rejected.
            if (original.Width < siteIdBlock.MaxWidth - 2)
            {
                IntersectionId_Truncated = IntersectionId;    // Original text fits
                return;
            }

            // If even the shortest candidate ("X..Z") is too wide, name is never updated. Control
            // then falls through, and the too-wide truncName is used.
            if (IntersectionId_Truncated != name && name != IntersectionId)
            {
                IntersectionId_Truncated = name;
                return;
            }

            if (IntersectionId_Truncated != truncName)
                IntersectionId_Truncated = truncName;
        }

        /// <summary> Gets or sets the truncated name for display (set automatically by the IntersectionId property). </summary>
        /// <value> The truncated name for display. </value>
        public string IntersectionId_Truncated
        {
            get => (string)GetValue(IntersectionId_TruncatedProperty);
            set => SetValue(IntersectionId_TruncatedProperty, value);
        }

        /// <summary> Gets or sets a value indicating whether this display node is a duplicate. </summary>
        /// <value> The IsDuplicate status of the node's Site. </value>
        public bool IsDuplicate
        {
            get => (bool)GetValue(IsDuplicateProperty);
            set => SetValue(IsDuplicateProperty, value);
        }

        /// <summary> Executes the duplicate changed action. </summary>
        /// <param name="e"> Dependency property changed event information. </param>
        protected void OnIsDuplicateChanged(DependencyPropertyChangedEventArgs e)
        {
            if (siteIdBlock != null)
            {
                if (IsDuplicate)
                {
                    siteIdBlock.Foreground = Brushes.Silver;
                    // The check keeps the star from being added twice when the duplicate flag is
                    // set again.
                    if (!siteIdBlock.Text.EndsWith("*"))
                        siteIdBlock.Text += "*";
                }
                else
                {
                    siteIdBlock.Foreground = Brushes.Black;
                    // This removes any trailing star. The removal would also apply to an ID that
                    // genuinely ends in "*".
                    if (siteIdBlock.Text.EndsWith("*"))
                        siteIdBlock.Text = siteIdBlock.Text.Substring(0, siteIdBlock.Text.Length - 1);
                }
            }
            
            if (node != null)
            {
                // DUPLICATES
                if (node is Shape shape)
                    shape.Stroke = IsDuplicate ? Brushes.Silver : Brushes.Black;
            }
        }

        /// <summary> Gets or sets the site. </summary>
        /// <value> The site. </value>
        public abstract Site Site { get; set; }

        /// <summary> Gets the display node's outputs. </summary>
        /// <value> The display node's outputs. </value>
        public abstract Outputset SiteOutputset { get; }
    }
}
