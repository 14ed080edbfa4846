/*
 * Abstract canvas base that keeps popup-related state and two dependency properties for subclasses
 * that open a popup. The static constructor registers both properties, and a change to AnchorPoint
 * calls the abstract OnAnchorPointChanged through a metadata callback that casts the sender to
 * SimpleDisplayLinkCanvas.
 */
using System.Windows;
using System.Windows.Controls;

namespace AlroVex.SI.UI.Controls
{
    public abstract class PopupCreatorCanvas : Canvas
    {
        public Point persistCanvasLocation = new Point(-1, -1);
        public CanvasInfoPopup popup;
        public int PopupZIndex;
        public SimpleDisplay parentDisplay;
        public Button popupButton;
        public Point? PopupLocRelToAnchor = null;

        public static DependencyProperty AnchorPointProperty;

        public static DependencyProperty CanvasInfoPopUpZIndexProperty;
        private bool _popupButtonEnabled;

        public Point AnchorPoint
        {
            get { return (Point)GetValue(AnchorPointProperty); }
            set { SetValue(AnchorPointProperty, value); }
        }
        public int CanvasInfoPopUpZIndex
        {
            get { return (int)GetValue(CanvasInfoPopUpZIndexProperty); }
            set { SetValue(CanvasInfoPopUpZIndexProperty, value); }
        }

        /// <summary>
        /// Plain field-backed property rather than a dependency property, so it cannot be the
        /// target of a WPF binding.
        /// </summary>
        public bool PopupButtonEnabled
        {
            get => _popupButtonEnabled;
            set => _popupButtonEnabled = value;
        }

        /// <summary>
        /// Runs once before the type is first used, so both property fields are set before any
        /// accessor calls GetValue.
        /// </summary>
        static PopupCreatorCanvas()
        {
            AnchorPointProperty = DependencyProperty.Register(
                "AnchorPoint",
                typeof(Point),
                typeof(SimpleDisplayLinkCanvas),
                new PropertyMetadata((s, e) =>
                {
                    ((SimpleDisplayLinkCanvas)s).OnAnchorPointChanged(e);
                })
            );
            // The default of 0 keeps the int cast in the getter valid when no value was set.
            CanvasInfoPopUpZIndexProperty = DependencyProperty.Register(
                "CanvasInfoPopUpZIndex",
                typeof(int),
                typeof(SimpleDisplayLinkCanvas),
                new PropertyMetadata(0));
        }

        public abstract void OpenPopup();
        protected abstract void OnAnchorPointChanged(DependencyPropertyChangedEventArgs e);
    }
}
