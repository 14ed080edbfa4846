using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    /// <summary>Represents a content control inside a list box. </summary>
    public class SiteDisplayItem : ContentControl
    {
        /// <summary>
        /// Starts as an empty Size of 0 by 0, so a first measure that also yields 0 by 0 does not
        /// mark the item dirty.
        /// </summary>
        private Size lastItemSize;

        /// <summary>  Gets or sets the size of the item. </summary>
        public Size ItemSize
        {
            get => (Size)GetValue(ItemSizeProperty);
            set => SetValue(ItemSizeProperty, value);
        }

        /// <summary>Dependency Property: Get/Set ItemSize. </summary>
        public static DependencyProperty ItemSizeProperty;

        /// <summary>  Determines whether this instance is dirty; that is, if the ItemSize does not match the last one. </summary>
        public bool IsDirty { get; set; }

        /// <summary>Initializes static members of the <see cref="SiteDisplayItem" /> class. </summary>
        static SiteDisplayItem() => ItemSizeProperty = DependencyProperty.Register("ItemSize", typeof(Size), typeof(SiteDisplayItem), null);

        /// <summary> Initializes a new instance of the <see cref="SiteDisplayItem" /> class. </summary>
        public SiteDisplayItem()
        {
            // Keeps keyboard focus off the item itself.
            Focusable = false;
        }

        /// <summary>Measures the override. </summary>
        /// <param name="constraint">  The constraint. </param>
        /// <returns> The size. </returns>
        protected override Size MeasureOverride(Size constraint)
        {
            // Stores the content's desired size in ItemSize on every measure pass, so bindings see
            // it even when it is unchanged.
            ItemSize = base.MeasureOverride(constraint);

            // A measure that returns the same size as the previous one leaves IsDirty untouched,
            // so the flag stays set until outside code clears it; this method only ever sets it.
            if (ItemSize.Equals(lastItemSize))
            {
                return ItemSize;
            }
            IsDirty = true;
            lastItemSize = ItemSize;

            return ItemSize;
        }
    }
}
