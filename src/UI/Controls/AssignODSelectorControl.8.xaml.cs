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
        /// Connects the named elements and their event handlers.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.1.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target)
        {
            switch (connectionId)
            {
                case 1:
                    this.ODSelectorControl = ((AlroVex.SI.UI.Controls.AssignODSelectorControl)(target));
                    this.ODSelectorControl.Loaded += new System.Windows.RoutedEventHandler(this.control_Loaded);
                    return;
                case 2:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsODList_Filter);
                    return;
                case 3:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsODMatrix_Filter);
                    return;
                case 4:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsOriginVisibleZones_Filter);
                    return;
                case 5:
                    ((System.Windows.Data.CollectionViewSource)(target)).Filter += new System.Windows.Data.FilterEventHandler(this.cvsDestinationVisibleZones_Filter);
                    return;
                case 7:
                    this.commandSelectIntrazonalODPairs = ((System.Windows.Input.CommandBinding)(target));
                    this.commandSelectIntrazonalODPairs.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.commandSelectIntrazonalODPairs_CanExecute);
                    this.commandSelectIntrazonalODPairs.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.commandSelectIntrazonalODPairs_Executed);
                    return;
                case 8:
                    this.commandDeselectIntrazonalODPairs = ((System.Windows.Input.CommandBinding)(target));
                    this.commandDeselectIntrazonalODPairs.CanExecute += new System.Windows.Input.CanExecuteRoutedEventHandler(this.commandDeselectIntrazonalODPairs_CanExecute);
                    this.commandDeselectIntrazonalODPairs.Executed += new System.Windows.Input.ExecutedRoutedEventHandler(this.commandDeselectIntrazonalODPairs_Executed);
                    return;
                case 9:
                    this.grid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 10:
                    this.overlayGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 11:
                    this.radioButtonPanels = ((System.Windows.Controls.StackPanel)(target));
                    return;
                case 12:
                    this.layoutViewButton = ((System.Windows.Controls.RadioButton)(target));
                    this.layoutViewButton.Checked += new System.Windows.RoutedEventHandler(this.viewButton_Checked);
                    return;
                case 13:
                    this.gridViewButton = ((System.Windows.Controls.RadioButton)(target));
                    this.gridViewButton.Checked += new System.Windows.RoutedEventHandler(this.viewButton_Checked);
                    return;
                case 14:
                    this.tableViewButton = ((System.Windows.Controls.RadioButton)(target));
                    this.tableViewButton.Checked += new System.Windows.RoutedEventHandler(this.viewButton_Checked);
                    return;
                case 15:
                    this.searchGrid = ((System.Windows.Controls.Grid)(target));
                    return;
                case 16:
                    this.txtBoxSearchZone = ((AlroVex.GUIResources.Controls.TextBoxEnhanced)(target));
                    this.txtBoxSearchZone.KeyUp += new System.Windows.Input.KeyEventHandler(this.txtBoxSearchZone_KeyUp);
                    this.txtBoxSearchZone.LostFocus += new System.Windows.RoutedEventHandler(this.txtBoxSearchZone_LostFocus);
                    this.txtBoxSearchZone.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.txtBoxSearchZone_PreviewKeyDown);
                    return;
                case 17:
                    this.txtBoxSearch = ((AlroVex.GUIResources.Controls.TextBoxEnhanced)(target));
                    this.txtBoxSearch.KeyUp += new System.Windows.Input.KeyEventHandler(this.txtBoxSearch_KeyUp);
                    this.txtBoxSearch.LostFocus += new System.Windows.RoutedEventHandler(this.txtBoxSearch_LostFocus);
                    this.txtBoxSearch.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.txtBoxSearch_PreviewKeyDown);
                    return;
                case 18:
                    this.popupSuggestionZone = ((System.Windows.Controls.Primitives.Popup)(target));
                    return;
                case 19:
                    this.lbSuggestionZone = ((System.Windows.Controls.ListBox)(target));
                    this.lbSuggestionZone.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.lbSuggestionZone_PreviewKeyDown);
                    this.lbSuggestionZone.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.lbSuggestionZone_SelectionChanged);
                    return;
                case 20:
                    this.popupSuggestion = ((System.Windows.Controls.Primitives.Popup)(target));
                    return;
                case 21:
                    this.lbSuggestion = ((System.Windows.Controls.ListBox)(target));
                    this.lbSuggestion.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.lbSuggestion_PreviewKeyDown);
                    this.lbSuggestion.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.lbSuggestion_SelectionChanged);
                    return;
                case 22:
                    this.cmbtripFilterOrigin = ((AlroVex.GUIResources.Controls.MultiSelectComboBox)(target));
                    return;
                case 23:
                    this.cmbtripFilterDest = ((AlroVex.GUIResources.Controls.MultiSelectComboBox)(target));
                    return;
                case 24:
                    this.chkShowZeroVolumes = ((System.Windows.Controls.CheckBox)(target));
                    return;
                case 25:
                    this.dataODTable = ((System.Windows.Controls.DataGrid)(target));
                    this.dataODTable.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataODTable_PreviewKeyDown);
                    return;
                case 27:
                    this.dataODMatrix = ((System.Windows.Controls.DataGrid)(target));
                    this.dataODMatrix.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.dataODMatrix_PreviewKeyDown);
                    return;
                case 29:
                    this.layoutContainer = ((System.Windows.Controls.ScrollViewer)(target));
                    this.layoutContainer.PreviewMouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(this.layoutContainer_PreviewMouseLeftButtonDown);
                    this.layoutContainer.SizeChanged += new System.Windows.SizeChangedEventHandler(this.layoutContainer_SizeChanged);
                    return;
                case 30:
                    this.zoomAndPanControl = ((ZoomAndPan.ZoomAndPanControl)(target));
                    return;
                case 31:
                    this.txtLayoutNotes = ((System.Windows.Controls.TextBlock)(target));
                    return;
                case 32:
                    this.sldZoom = ((AlroVex.SI.UI.Controls.ZoomSlider)(target));
                    return;
            }
            this._contentLoaded = true;
        }

        /// <summary>
        /// Connects the event setters of the styles.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "10.0.1.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IStyleConnector.Connect(int connectionId, object target)
        {
            System.Windows.EventSetter eventSetter;
            switch (connectionId)
            {
                case 6:
                    eventSetter = new System.Windows.EventSetter();
                    eventSetter.Event = System.Windows.UIElement.MouseMoveEvent;
                    eventSetter.Handler = new System.Windows.Input.MouseEventHandler(this.odMatrixColHeader_MouseMove);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);

                    eventSetter = new System.Windows.EventSetter();
                    eventSetter.Event = System.Windows.UIElement.PreviewMouseLeftButtonDownEvent;
                    eventSetter.Handler = new System.Windows.Input.MouseButtonEventHandler(this.odMatrixColHeader_MouseLeftButtonDown);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);

                    eventSetter = new System.Windows.EventSetter();
                    eventSetter.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
                    eventSetter.Handler = new System.Windows.Input.MouseButtonEventHandler(this.odMatrixColHeader_MouseDoubleClick);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);
                    break;
                case 26:
                    eventSetter = new System.Windows.EventSetter();
                    eventSetter.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
                    eventSetter.Handler = new System.Windows.Input.MouseButtonEventHandler(this.dataODTable_MouseDoubleClick);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);
                    break;
                case 28:
                    eventSetter = new System.Windows.EventSetter();
                    eventSetter.Event = System.Windows.Controls.Control.MouseDoubleClickEvent;
                    eventSetter.Handler = new System.Windows.Input.MouseButtonEventHandler(this.odMatrixRowHeader_MouseDoubleClick);
                    ((System.Windows.Style)(target)).Setters.Add(eventSetter);
                    break;
            }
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
