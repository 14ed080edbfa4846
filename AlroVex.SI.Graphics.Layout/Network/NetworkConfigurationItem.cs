using System.ComponentModel;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;

    /// <summary>
    /// A site in a cell of a network configuration table, with the cell it stands in.
    /// </summary>
    public class NetworkConfigurationItem : INotifyPropertyChanged
    {
        private int xIndex;
        private int yIndex;

        public NetworkConfigurationItem(Network network, Site site, int xIndex, int yIndex)
        {
            Network = network;
            Site = site;
            this.xIndex = xIndex;
            this.yIndex = yIndex;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Network Network { get; }

        public Site Site { get; }

        public int XIndex
        {
            get { return xIndex; }
            set
            {
                if (xIndex == value)
                    return;
                xIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(XIndex)));
            }
        }

        public int YIndex
        {
            get { return yIndex; }
            set
            {
                if (yIndex == value)
                    return;
                yIndex = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(YIndex)));
            }
        }
    }
}
