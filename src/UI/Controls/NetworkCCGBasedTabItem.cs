/*
 * Is an abstract tab item built around a NetworkCCG value, which also sets the inherited Network.
 * A change to NetworkCCG copies its Network and rebuilds the tab header. When there is no network,
 * UpdateHeader builds its own header from the NetworkCCG; otherwise it uses the base header.
 * Report title and icon values are also held here.
 */
using AlroVex.SI.Data;
using System.Windows;
using System.Windows.Media;
using AlroVex.SI.UI.Classes;

namespace AlroVex.SI.UI.Controls
{
    public abstract class NetworkCCGBasedTabItem : NetworkBasedTabItem
    {

        public static DependencyProperty NetworkCCGProperty = DependencyProperty.Register("NetworkCCG", typeof(NetworkCCG), typeof(NetworkCCGBasedTabItem), new PropertyMetadata((s, e) => ((NetworkCCGBasedTabItem)s).OnNetworkCCGChanged(e)));
        public NetworkCCG NetworkCCG
        {
            get { return (NetworkCCG)GetValue(NetworkCCGProperty); }
            set { SetValue(NetworkCCGProperty, value); }
        }

        /// <summary>
        /// Network is set before UpdateHeader so that the override below sees the new network; when
        /// NetworkCCG is cleared, Network is cleared but the header is not rebuilt here.
        /// </summary>
        protected virtual void OnNetworkCCGChanged(DependencyPropertyChangedEventArgs e)
        {
            if (NetworkCCG != null)
            {
                Network = NetworkCCG.Network;
                UpdateHeader();
            }
            else
                Network = null;
        }

        internal override void UpdateHeader()
        {
            // This branch runs both when NetworkCCG is null and when its Network is null; the
            // header then holds the NetworkCCG as DataItem1 and the tooltip resource, which is
            // null if the resource is missing or not a string.
            if (Network == null)
                Header = new TabHeaderViewModel
                {
                    ShortTabName = TabName,
                    FullTabName = FullTabName,
                    Icon = GetIcon(this),
                    McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                    DataItem1 = NetworkCCG,
                    DataItem2 = null,
                };
            else
                base.UpdateHeader();
        }

        // Report text and icon

        public static DependencyProperty ReportTitleProperty = DependencyProperty.Register("ReportTitle", typeof(string), typeof(NetworkCCGBasedTabItem), null);
        /// <summary>
        /// ReportTitle and ReportIcon have no change callbacks and default to null.
        /// </summary>
        public string ReportTitle
        {
            get { return (string)GetValue(ReportTitleProperty); }
            set { SetValue(ReportTitleProperty, value); }
        }

        public static DependencyProperty ReportIconProperty = DependencyProperty.Register("ReportIcon", typeof(ImageSource), typeof(NetworkCCGBasedTabItem), null);
        public ImageSource ReportIcon
        {
            get { return (ImageSource)GetValue(ReportIconProperty); }
            set { SetValue(ReportIconProperty, value); }
        }
    }
}
