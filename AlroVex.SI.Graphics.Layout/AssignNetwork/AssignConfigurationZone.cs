using System.ComponentModel;
using System.Windows;
using AlroVex.SI.Graphics.Layout.Network;

namespace AlroVex.SI.Graphics.Layout.AssignNetwork
{
    using AlroVex.SI.Data;

    /// <summary>
    /// A zone of an assignment scheme placed on a network configuration canvas.
    /// </summary>
    public class AssignConfigurationZone : DependencyObject, INotifyPropertyChanged
    {
        public static readonly DependencyProperty IsSelectedProperty = DependencyProperty.Register(nameof(IsSelected), typeof(bool), typeof(AssignConfigurationZone),
            new PropertyMetadata(false, (s, e) => ((AssignConfigurationZone)s).OnPropertyChanged(nameof(IsSelected))));

        public static readonly DependencyProperty PositionProperty = DependencyProperty.Register(nameof(Position), typeof(Point), typeof(AssignConfigurationZone),
            new PropertyMetadata(new Point(), (s, e) => ((AssignConfigurationZone)s).OnPropertyChanged(nameof(Position))));

        private int zIndex;

        public AssignConfigurationZone(NetworkConfiguration configuration, AssignSchemeZone zone)
        {
            Configuration = configuration;
            Zone = zone;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public NetworkConfiguration Configuration { get; internal set; }

        public AssignSchemeZone Zone { get; }

        public string Name => Zone?.Zone?.Name;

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

        private void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
