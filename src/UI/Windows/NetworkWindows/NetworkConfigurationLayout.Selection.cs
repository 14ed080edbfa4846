using System.Linq;
using AlroVex.SI.Data;

namespace AlroVex.SI.UI.Controls
{
    public partial class NetworkConfigurationLayout
    {
        /// <summary>
        /// The legs joined by the link selected in the layout; null while no link is selected.
        /// </summary>
        public NetworkLeg SelectedLeg1 => SelectedConnection?.NetworkLeg1;

        public NetworkLeg SelectedLeg2 => SelectedConnection?.NetworkLeg2;

        private NetworkLegConnection SelectedConnection => Children.OfType<NetworkLink>().FirstOrDefault(l => l.IsSelected)?.ConfigurationLink?.Connection;

        /// <summary>
        /// Unselects every link of the layout.
        /// </summary>
        public void ClearSelection()
        {
            foreach (var link in Children.OfType<NetworkLink>())
                link.IsSelected = false;
        }
    }
}
