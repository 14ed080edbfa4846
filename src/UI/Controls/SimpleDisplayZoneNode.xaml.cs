/*
 * Base class for zone nodes on a display: it builds an ID label and an icon button, keeps ZoneId
 * bound to a path each subclass supplies, and shortens that ID to fit the label. ZoneId changes
 * flow through ZoneIdChanged into ZoneId_Truncated, which the label's text is bound to. When a
 * node loads, it repositions the popups of the zone nodes on the parent display and opens them in
 * PopupZIndex order. Clicking the icon button toggles this node's own popup.
 */
using AlroVex.GUIResources.Classes;
using AlroVex.SI.Data;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace AlroVex.SI.UI.Controls
{
    public abstract class SimpleDisplayZoneNode : SimpleNode
    {
        protected TextBlock zoneIdBlock;
        protected Image zoneTypeImage;
        protected AssignSchemeZone _zone;
        protected Path textOutline;
        #region Constructor
        public SimpleDisplayZoneNode(SimpleDisplay parentDisplay) : base(parentDisplay)
        {
            // ZoneIdChanged measures each candidate label against this MaxWidth, using the font
            // settings set here.
            zoneIdBlock = new TextBlock
            {
                MaxWidth = 45.0,
                TextWrapping = TextWrapping.NoWrap,
                TextTrimming = TextTrimming.CharacterEllipsis,
                TextAlignment = TextAlignment.Center,
                FontSize = 14.0
            };

            // ZoneIdPath is virtual and is read here, before any subclass constructor body has
            // run, so an override must return its path without relying on subclass state.
            SetBinding(ZoneIdProperty, new Binding(ZoneIdPath) { Source = this });
            zoneIdBlock.SetBinding(TextBlock.TextProperty, new Binding("ZoneId_Truncated") { Source = this });
            IdPanel.Children.Add(zoneIdBlock);

            zoneTypeImage = new Image { Width = 16.0, Height = 16.0 };
            popupButton = new Button { Width = 19, Height = 19 };
            popupButton.Content = zoneTypeImage;
            popupButton.Style = Application.Current.Resources["LinkTextButton"] as Style;

            this.Loaded += SimpleDisplayNode_Loaded;
        }

        #endregion

        #region Node appearance

        internal override FrameworkElement GetNodeShape()
        {
            return new Image { Source = GetZonetypeImage() };
        }

        private void SimpleDisplayNode_Loaded(object sender, RoutedEventArgs e)
        {
            List<SimpleDisplayZoneNode> popuppedNodes = new List<SimpleDisplayZoneNode>();
            // This runs on each zone node's Loaded event, and every time it walks all zone nodes
            // among the parent display's children, not only this one.
            foreach (UIElement canvasElement in parentDisplay.Children)
            {
                if (canvasElement is SimpleDisplayZoneNode node)
                {
                    if (node.PopupLocRelToAnchor != null)
                    {
                        // A stored offset is turned back into an absolute canvas position; for
                        // example, anchor (100, 40) plus offset (20, -10) gives (120, 30).
                        node.persistCanvasLocation.X = node.AnchorPoint.X + node.PopupLocRelToAnchor.Value.X;
                        node.persistCanvasLocation.Y = node.AnchorPoint.Y + node.PopupLocRelToAnchor.Value.Y;
                    }
                    if (node.popupButton != null)
                        popuppedNodes.Add(node);
                }
            }
            // Opening in ascending PopupZIndex order means the popups with higher indexes open
            // last.
            foreach (SimpleDisplayZoneNode node in popuppedNodes.OrderBy(l => l.PopupZIndex))
            {
                node.OpenPopup();
            }
        } 

        #endregion

        #region buttons etc.
        public void zoneTypeImageButton_Loaded(object sender, RoutedEventArgs e)
        {
            parentDisplay.OnButtonLoaded();
        }

        public void zoneTypeImageButton_Click(object sender, RoutedEventArgs e)
        {
            // With no popup open this opens one; otherwise it closes the current popup through
            // that popup's own close handler.
            if (popup == null)
            {
                OpenPopup();
            }
            else
            {
                popup.closeButton_Click(sender, e);
            }
        }

        public static DependencyProperty ZoneIdProperty =
            DependencyProperty.Register("ZoneId", typeof(string), typeof(SimpleDisplayZoneNode),
                new PropertyMetadata((s, e) => ((SimpleDisplayZoneNode)s).ZoneIdChanged(e)));

        public string ZoneId
        {
            get { return (string)GetValue(ZoneIdProperty); }
            set { SetValue(ZoneIdProperty, value); }
        }

        protected abstract string ZoneIdPath { get; }

        /// <summary>
        /// Shortens ZoneId to a prefix plus ".." plus the last three characters, growing the prefix
        /// one character at a time while the rendered width, rounded up, fits within MaxWidth (45).
        /// The longest prefix tried is Length - 5, so IDs of five characters or fewer are shown
        /// whole. For example, "ABCDEFGH" tries "A..FGH", then "AB..FGH", then "ABC..FGH"; if the
        /// second is too wide, "A..FGH" is kept. If even the first is too wide, the full ID is
        /// kept. A null ZoneId leaves ZoneId_Truncated unchanged.
        /// </summary>
        protected void ZoneIdChanged(DependencyPropertyChangedEventArgs e)
        {
            string idTextTruncated = "";
            int trunc = 1;
            if (ZoneId != null)
            {
                idTextTruncated = ZoneId;
                while (trunc < ZoneId.Length - 4)
                {
                    string idLabel = ZoneId.Substring(0, trunc) + ".." + ZoneId.Substring(ZoneId.Length - 3);
                    // The label is measured with the TextBlock's own typeface, size and DPI scale,
                    // so its width reflects how the label is set up to render.
                    var label = new FormattedText(
                        idLabel,
                        CultureInfo.CurrentCulture,
                        FlowDirection.LeftToRight,
                        new Typeface(zoneIdBlock.FontFamily, zoneIdBlock.FontStyle, zoneIdBlock.FontWeight, zoneIdBlock.FontStretch),
                        zoneIdBlock.FontSize,
                        Brushes.Black,
                        VisualTreeHelper.GetDpi(zoneIdBlock).PixelsPerDip
                    );
                    if (Math.Ceiling(label.Width) > zoneIdBlock.MaxWidth)
                    {
                        ZoneId_Truncated = idTextTruncated;
                        return;
                    }
                    idTextTruncated = idLabel;
                    trunc++;
                }
                ZoneId_Truncated = idTextTruncated;
            }
        }

        public static DependencyProperty ZoneId_TruncatedProperty =
            DependencyProperty.Register("ZoneId_Truncated", typeof(string), typeof(SimpleDisplayZoneNode), null);

        public string ZoneId_Truncated
        {
            get { return (string)GetValue(ZoneId_TruncatedProperty); }
            set { SetValue(ZoneId_TruncatedProperty, value); }
        }

        #endregion

        #region Support methods

        /// <summary>
        /// Returns the same assign-zone icon for every zone; it is used for the node shape and, in
        /// subclasses, as the button icon.
        /// </summary>
        protected ImageSource GetZonetypeImage()
        {
            return SvgHelper.GetAssignZoneIcon();
        }

        /// <summary>
        /// Subclasses provide the storage for this property, for example the _zone field.
        /// </summary>
        public abstract AssignSchemeZone SchemeZone { get; set; }

        #endregion
    }
}
