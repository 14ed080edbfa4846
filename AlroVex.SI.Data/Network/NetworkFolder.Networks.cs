using System.Collections.Generic;
using System.Linq;

namespace AlroVex.SI.Data
{
    public partial class NetworkFolder
    {
        private Project _Project;

        /// <summary>
        /// The project that holds this folder.
        /// </summary>
        public Project Project
        {
            get => _Project;
            set
            {
                if (_Project == value)
                    return;
                SendPropertyChanging();
                _Project = value;
                Entity.Project = value?.Entity;
                SendPropertyChanged(nameof(Project));
            }
        }

        /// <summary>
        /// The networks of this folder in their order.
        /// </summary>
        public IEnumerable<Network> SortedNetworks
        {
            get { return Networks.OrderBy(n => n.Position).ToList(); }
        }

        /// <summary>
        /// Puts the network into this folder (and so into the folder's project).
        /// </summary>
        public void AddNetwork(Network network)
        {
            network.NetworkFolder = this;
            if (Project != null)
                network.Project = Project;
            NotifySortedNetworksChanged();
        }

        public void NotifySortedNetworksChanged()
        {
            SendPropertyChanged(nameof(SortedNetworks));
        }
    }
}
