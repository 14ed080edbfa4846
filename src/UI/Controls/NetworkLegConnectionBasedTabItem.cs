/*
 * Shows network output for a connection between two network legs and keeps the connection, the two
 * legs and their sites in step. Setting LegConnection fills in both legs when neither is set.
 * Setting both legs looks up the matching connection if none is set, then assigns Network and both
 * sites and rebuilds the header. Dispose clears the legs after the base cleanup.
 */
using AlroVex.SI.Data;
using AlroVex.SI.UI.Classes;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.UI.Controls
{

    public class NetworkLegConnectionBasedTabItem : NetworkOutputBasedTabItem
    {

        public static DependencyProperty LegConnectionProperty =
            DependencyProperty.Register("LegConnection", typeof(NetworkLegConnection), typeof(NetworkLegConnectionBasedTabItem), new PropertyMetadata((s, e) => ((NetworkLegConnectionBasedTabItem)s).OnLegConnectionChanged(e)));

        public NetworkLegConnection LegConnection
        {
            get => (NetworkLegConnection)GetValue(LegConnectionProperty);
            set => SetValue(LegConnectionProperty, value);
        }

        private void OnLegConnectionChanged(DependencyPropertyChangedEventArgs e)
        {
            // Legs are only taken from the connection when both are empty. So when OnLegChanged's
            // lookup sets LegConnection, the legs already exist and nothing loops back.
            if (Leg1 == null && Leg2 == null)
            {
                // Setting Leg1 fires OnLegChanged while Leg2 is still null, so only NetworkSite1
                // is updated then. The Leg2 assignment next runs the full path and finds
                // LegConnection already set, so no lookup happens.
                Leg1 = LegConnection.NetworkLeg1;
                Leg2 = LegConnection.NetworkLeg2;
            }
        }

        /// <summary>
        /// Both leg properties share OnLegChanged, so a change to either one reruns the whole sync.
        /// </summary>
        public static DependencyProperty Leg1Property =
            DependencyProperty.Register("Leg1", typeof(NetworkLeg), typeof(NetworkLegConnectionBasedTabItem), new PropertyMetadata((s, e) => ((NetworkLegConnectionBasedTabItem)s).OnLegChanged(e)));

        public NetworkLeg Leg1
        {
            get => (NetworkLeg)GetValue(Leg1Property);
            set => SetValue(Leg1Property, value);
        }

        public static DependencyProperty Leg2Property =
            DependencyProperty.Register("Leg2", typeof(NetworkLeg), typeof(NetworkLegConnectionBasedTabItem), new PropertyMetadata((s, e) => ((NetworkLegConnectionBasedTabItem)s).OnLegChanged(e)));

        public NetworkLeg Leg2
        {
            get => (NetworkLeg)GetValue(Leg2Property);
            set => SetValue(Leg2Property, value);
        }

        public static DependencyProperty NetworkSite1Property =
            DependencyProperty.Register("NetworkSite1", typeof(NetworkSite), typeof(NetworkLegConnectionBasedTabItem), null);

        public NetworkSite NetworkSite1
        {
            get => (NetworkSite)GetValue(NetworkSite1Property);
            set => SetValue(NetworkSite1Property, value);
        }

        public static DependencyProperty NetworkSite2Property =
            DependencyProperty.Register("NetworkSite2", typeof(NetworkSite), typeof(NetworkLegConnectionBasedTabItem), null);

        public NetworkSite NetworkSite2
        {
            get => (NetworkSite)GetValue(NetworkSite2Property);
            set => SetValue(NetworkSite2Property, value);
        }

        private void OnLegChanged(DependencyPropertyChangedEventArgs e)
        {
            if (Leg1 != null && Leg2 != null)
            {
                if (LegConnection == null)
                {
                    // Connections on either side of Leg1 are searched, but only one with Leg1
                    // first and Leg2 second matches, so leg order matters. This gives null when
                    // nothing matches and throws if more than one does.
                    LegConnection = Leg1.NetworkLegConnection1s.Union(Leg1.NetworkLegConnection2s).SingleOrDefault(lc => lc.NetworkLeg1 == Leg1 && lc.NetworkLeg2 == Leg2);
                }

                Network = Leg1.NetworkSite.Network;
            }

            // Each site is set on its own, so a single assigned leg still shows its site.
            if (Leg1 != null)
            {
                NetworkSite1 = Leg1.NetworkSite;
            }

            if (Leg2 != null)
            {
                NetworkSite2 = Leg2.NetworkSite;
            }

            UpdateHeader();
        }

        public override void Dispose()
        {
            base.Dispose();

            // These fire OnLegChanged with both legs null, which skips every sync block.
            // UpdateHeader then leaves the header unchanged.
            Leg1 = null;
            Leg2 = null;
        }

        /// <summary>
        /// The header is only replaced once both legs are set. Otherwise the previous header stays.
        /// McName becomes null if the resource is missing or is not a string.
        /// </summary>
        internal override void UpdateHeader()
        {
            if (Leg1 != null)
            {
                if (Leg2 != null)
                {
                    Header = new TabHeaderViewModel()
                    {
                        ShortTabName = TabName,
                        FullTabName = FullTabName,
                        Icon = GetIcon(this),
                        McName = Application.Current.TryFindResource("stringTabTooltipNotByMC") as string,
                        DataItem1 = Leg1.NetworkSite,
                        DataItem2 = Leg2.NetworkSite
                    };
                }
            }
        }
    }
}
