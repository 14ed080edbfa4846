namespace AlroVex.SI.UI.Controls
{
    /// <summary>
    /// Matrix OD selector control.
    /// </summary>
    public partial class AssignODSelectorControl : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector, System.Windows.Markup.IStyleConnector, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Registers the commands and dependency properties of the control.
        /// </summary>
        static AssignODSelectorControl()
        {
            SelectIntrazonalODPairsCommand = new System.Windows.Input.RoutedUICommand("Select All Intrazonal OD Pairs", "SelectAllIntrazonalPairs", typeof(AssignODSelectorControl));
            DeselectIntrazonalODPairsCommand = new System.Windows.Input.RoutedUICommand("Deselect All Intrazonal OD Pairs", "DeselectAllIntrazonalPairs", typeof(AssignODSelectorControl));

            OriginZoneSelectionItemsProperty = System.Windows.DependencyProperty.Register("OriginZoneSelectionItems", typeof(System.Collections.ObjectModel.ObservableCollection<ZoneSelectionItem>), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(null));
            OriginZoneSummaryVisibleItemsProperty = System.Windows.DependencyProperty.Register("OriginZoneSummaryVisibleItems", typeof(System.Collections.ObjectModel.ObservableCollection<ZoneSelectionItem>), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(null));
            DestZoneSummaryVisibleItemsProperty = System.Windows.DependencyProperty.Register("DestZoneSummaryVisibleItems", typeof(System.Collections.ObjectModel.ObservableCollection<ZoneSelectionItem>), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(null));
            DestZoneSelectionItemsProperty = System.Windows.DependencyProperty.Register("DestZoneSelectionItems", typeof(System.Collections.ObjectModel.ObservableCollection<ZoneSelectionItem>), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(null));

            ODListProperty = System.Windows.DependencyProperty.Register("ODList", typeof(System.Collections.ObjectModel.ObservableCollection<DataItemZoneOD>), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata((s, e) => ((AssignODSelectorControl)s).ODListPropertyChanged(e)));

            ControlEditedProperty = System.Windows.DependencyProperty.Register("ControlEdited", typeof(bool), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(false));

            ShowZeroVolumesProperty = System.Windows.DependencyProperty.Register("ShowZeroVolumes", typeof(bool), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata(false, (s, e) => ((AssignODSelectorControl)s).ShowZeroVolumesPropertyChanged(e)));

            OriginZoneFilterProperty = System.Windows.DependencyProperty.Register("OriginZoneFilter", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.Data.AssignZone>), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata(null, (s, e) => ((AssignODSelectorControl)s).ZoneFilterPropertyChanged(e)));

            DestZoneFilterProperty = System.Windows.DependencyProperty.Register("DestZoneFilter", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.Data.AssignZone>), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata(null, (s, e) => ((AssignODSelectorControl)s).ZoneFilterPropertyChanged(e)));

            SearchResultsProperty = System.Windows.DependencyProperty.Register("SearchResults", typeof(System.Collections.Generic.IEnumerable<DataItemZoneOD>), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(null));

            ODMatrixProperty = System.Windows.DependencyProperty.Register("ODMatrix", typeof(System.Collections.ObjectModel.ObservableCollection<MatrixRowItem>), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata((s, e) => ((AssignODSelectorControl)s).ODMatrixPropertyChanged(e)));

            ODSelectionProperty = System.Windows.DependencyProperty.Register("ODSelection", typeof(AlroVex.SI.Data.AssignZoneODSelection), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata((s, e) => ((AssignODSelectorControl)s).ODSelectionPropertyChanged(e)));

            MovementClassProperty = System.Windows.DependencyProperty.Register("MovementClass", typeof(int), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata(0, (s, e) => ((AssignODSelectorControl)s).MovementClassPropertyChanged(e)));

            TripMatrixProperty = System.Windows.DependencyProperty.Register("TripMatrix", typeof(AlroVex.SI.Data.AssignTripMatrix), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata((s, e) => ((AssignODSelectorControl)s).TripMatrixPropertyChanged(e)));

            NetworkProperty = System.Windows.DependencyProperty.Register("Network", typeof(AlroVex.SI.Data.Network), typeof(AssignODSelectorControl),
                new System.Windows.PropertyMetadata((s, e) => ((AssignODSelectorControl)s).NetworkPropertyChanged(e)));

            AssignVolumeBinProperty = System.Windows.DependencyProperty.Register("AssignVolumeBin", typeof(AlroVex.SI.Data.AssignVolumeBin), typeof(AssignODSelectorControl), new System.Windows.PropertyMetadata(null));
        }

        /// <summary>
        ///     Converts an origin zone into a selection item hooked to the
        ///     origin zone filter.
        /// </summary> 
        ZoneSelectionItem ConvertToZoneOrigin(AlroVex.SI.Data.AssignZone z)
        {
            return this.CreateAndHookZoneSelectionItem(z, this.OriginZoneFilter);
        }

        /// <summary>
        ///     Converts a destination zone into a selection item hooked to the
        ///     destination zone filter.
        /// </summary> 
        ZoneSelectionItem ConvertToZoneDestination(AlroVex.SI.Data.AssignZone z)
        {
            return this.CreateAndHookZoneSelectionItem(z, this.DestZoneFilter);
        }

        /// <summary>
        /// Zone Selection Item.
        /// </summary>
        public partial class ZoneSelectionItem : System.ComponentModel.INotifyPropertyChanged
        {
            bool _isSelected;

            public AlroVex.SI.Data.AssignZone Zone { get { return zone; } }

            public string Name { get { return Zone?.Name; } }

            public string ID { get { return Zone?.ID; } }

            public ZoneSelectionItem(AlroVex.SI.Data.AssignZone zone)
            {
                this.zone = zone;
            }

            public bool IsSelected
            {
                get { return _isSelected; }

                set
                {
                    if (_isSelected == value) return;

                    _isSelected = value;

                    PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs("IsSelected"));
                }
            }

            private readonly AlroVex.SI.Data.AssignZone zone;
        }
    }
}
