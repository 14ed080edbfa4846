using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace AlroVex.SI.Graphics.Layout.Network
{
    using AlroVex.SI.Data;

    /// <summary>
    /// A site placed on a network configuration canvas: its position, selection and stacking
    /// order, before the configuration is saved into the network.
    /// </summary>
    public class NetworkConfigurationSite : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(NetworkConfigurationSite),
            new PropertyMetadata(false, (s, e) => ((NetworkConfigurationSite)s).OnPropertyChanged(nameof(IsSelected))));

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(nameof(Position), typeof(Point), typeof(NetworkConfigurationSite),
            new PropertyMetadata(new Point(), (s, e) => ((NetworkConfigurationSite)s).OnPropertyChanged(nameof(Position))));

        private int zIndex;

        public NetworkConfigurationSite(NetworkConfiguration configuration, Site site, bool isSelected)
        {
            Configuration = configuration;
            Site = site;
            IsSelected = isSelected;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NetworkConfiguration Configuration { get; internal set; }

        public Site Site { get; }

        /// <summary>
        /// The controls drawing the first and second link points of the item, set by the canvas
        /// that draws them.
        /// </summary>
        public FrameworkElement startPoint1 { get; set; }

        public FrameworkElement startPoint2 { get; set; }

        /// <summary>
        /// Identifies this placement of the site on the canvas.
        /// </summary>
        public Guid ID { get; } = Guid.NewGuid();

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        public Point Position
        {
            get { return (Point)GetValue(PositionProperty); }
            set { SetValue(PositionProperty, value); }
        }

        public int ZIndex
        {
            get { return zIndex; }
            set
            {
                if (zIndex == value)
                    return;
                zIndex = value;
                OnPropertyChanged(nameof(ZIndex));
            }
        }

        /// <summary>
        /// True when a zone of the configuration is connected to a leg of this site.
        /// </summary>
        public bool HasZoneConnections
        {
            get { return Configuration != null && Configuration.ZoneConnections.Any(zc => zc.Leg != null && zc.Leg.Site == Site); }
        }

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
