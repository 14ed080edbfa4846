using System.ComponentModel;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;

    /// <summary>
    /// Another network whose sites are being merged into a network configuration.
    /// </summary>
    public class NetworkConfigurationSubnetwork : INotifyPropertyChanged
    {
        private bool isSelected;

        public NetworkConfigurationSubnetwork(NetworkConfiguration configuration, Network network)
        {
            Configuration = configuration;
            Network = network;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NetworkConfiguration Configuration { get; internal set; }

        public Network Network { get; }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                    return;
                isSelected = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
