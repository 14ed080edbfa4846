/*
 * Displays the bound CCG's network as a layout inside a zoom-and-pan control and rebuilds it
 * whenever the CCG changes. Refresh first detaches any old layout from the control and from its
 * network, then builds a new one only when a CCG is set. Errors while building leave the panel
 * empty.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using AlroVex.SI.Graphics.Layout;
using AlroVex.SI.Data;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.UI.Windows.SlidePanels.CCG
{
    public partial class CCGLayoutSlidePanel : CCGBasedSlidePanel {

        /// <summary>
        /// The layout currently shown, or null when nothing is displayed.
        /// </summary>
        private NetworkLayout layout;

        public CCGLayoutSlidePanel() {

            InitializeComponent();
        }

        public override void OnCCGChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnCCGChanged(e);
            Refresh();
        }

        public override void Refresh()
        {

            // Remove layout
            if (layout != null) zoomAndPanControl.Content = null;
            try
            {
                // Detaching errors are ignored so the field is still cleared in finally.
                if (layout != null) layout.Network = null;
            }
            catch { }
            finally
            {
                layout = null;
            }
            // With no CCG the panel stays empty.
            if (CCG == null) return;
        
            // Create networks
            try
            {
                // If the object initializer throws, the field is never assigned, so it stays null
                // and nothing is shown.
                layout = new NetworkLayout(NetworkLayoutStyle.Data, true, true, false)
                {
                    Network = CCG.Network,
                    Background = Brushes.Transparent,
                    HorizontalAlignment = HorizontalAlignment.Left
                };
                zoomAndPanControl.Content = layout;
            }catch{
                // Something wrong with the network for these data
                // Do not show layout
            }
        }

        private void panel_Loaded(object sender, RoutedEventArgs e)
        {
            // Fitting happens only on load; Refresh does not rescale new layouts.
            zoomAndPanControl.ScaleToFit();
        }
    }
}
