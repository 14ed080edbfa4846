using System.ComponentModel;
using System.Runtime.CompilerServices;
using AlroVex.SI.Data;
using Itinero;
using Microsoft.Sample.Controls;

namespace AlroVex.SI.Mapping
{
    /// <summary>
    /// What the map shows: its layers and which sites.
    /// </summary>
    public class MapViewModel : INotifyPropertyChanged
    {
        private bool _isMapExtractEnabled = true;
        private bool _showSiteIconsLayer = true;
        private bool _showBuildingLayer = true;
        private bool _showSiteNamesLayer = true;
        private enumMapViewMode _selectedMapViewMode;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Intersections found on the map are offered to make sites from.
        /// </summary>
        public bool IsMapExtractEnabled
        {
            get => _isMapExtractEnabled;
            set => Set(ref _isMapExtractEnabled, value);
        }

        public bool ShowSiteIconsLayer
        {
            get => _showSiteIconsLayer;
            set => Set(ref _showSiteIconsLayer, value);
        }

        public bool ShowBuildingLayer
        {
            get => _showBuildingLayer;
            set => Set(ref _showBuildingLayer, value);
        }

        public bool ShowSiteNamesLayer
        {
            get => _showSiteNamesLayer;
            set => Set(ref _showSiteNamesLayer, value);
        }

        public enumMapViewMode SelectedMapViewMode
        {
            get => _selectedMapViewMode;
            set => Set(ref _selectedMapViewMode, value);
        }

        protected void Set<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// The map's view: the canvas it is drawn on, with the layers shown and the router over the
    /// map's roads.
    /// </summary>
    public class MimeviaMapView : MapViewModel
    {
        private VirtualCanvas _mapCanvas;
        private Router _mapRouter;

        public VirtualCanvas MapCanvas
        {
            get => _mapCanvas;
            set => Set(ref _mapCanvas, value);
        }

        public Router MapRouter
        {
            get => _mapRouter;
            set => Set(ref _mapRouter, value);
        }

        /// <summary>
        /// Makes the canvas if there is none.
        /// </summary>
        public void EnsureMapCanvasInitialised()
        {
            if (MapCanvas == null)
                MapCanvas = new VirtualCanvas();
        }
    }
}
