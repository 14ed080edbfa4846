namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinDialog : AlroVex.SI.UI.Controls.MasterVolumeStoreBasedDialog
    {

        /// <summary>
        /// Row item for the zone matrix labels. It raises both the changing and the changed
        /// notifications so bound cells refresh when the label text or enabled state changes.
        /// </summary>
        public partial class DataItemZoneLabel : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
        {
            string content;
            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
            
            public string Content
            {
                get
                {
                    return this.content; 
                }
                set
                {
                    // Setting the same string again is a no-op and raises no events. This stops a
                    // binding from being refreshed, and looping back, on every write of an
                    // unchanged value.
                    if ((this.content != value))
                    {
                        this.SendPropertyChanging();
                        this.content = value;
                        this.SendPropertyChanged("content");
                    }
                }
            }

            /// <summary>
            /// Plain public fields, not properties. Bindings cannot observe them and changes raise
            /// no notification, so they act as position data for code only: the cell's row and
            /// column and the matrix bounds.
            /// </summary>
            public int ZoneRowNumber;
            public int ZoneColumnNumber;
            public int ZoneMaxRowNumber;
            public int ZoneMaxColumnNumber;
            
            /// <summary>
            /// Backing field for IsEnabled. Writing it directly skips the change notifications that
            /// the property raises.
            /// </summary>
            public bool isEnabled;
            
            public bool IsEnabled
            {
                get
                {
                    return this.isEnabled;
                }
                set
                {
                    // Same guard as Content. An unchanged value raises no events.
                    if ((this.isEnabled != value))
                    {
                        this.SendPropertyChanging();
                        this.isEnabled = value;
                        this.SendPropertyChanged("IsEnabled");
                    }
                }
            }
            /// <summary>
            /// Content starts as an empty string rather than null, so bindings and comparisons
            /// never see null on a new label.
            /// </summary>
            public DataItemZoneLabel() 
            {
                this.Content = "";
            }

            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Virtual so a derived label can change how, or whether, the changing event is raised.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                if ((this.PropertyChanging != null))
                {
                    this.PropertyChanging(this, emptyChangingEventArgs);
                }
            }

            /// <summary>
            /// A new args object is created on every call, and the name is passed through exactly
            /// as the setter gives it. Handlers match on that string.
            /// </summary>
            protected virtual void SendPropertyChanged(string propertyName)
            {
                if ((this.PropertyChanged != null))
                {
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Routed commands keyed to this dialog type. Buttons find their handlers by bubbling up to
        /// the CommandBinding registered in InitializeComponent, so a command with no binding stays
        /// disabled.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand NewZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Create New Zone Group", "NewZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand DeleteZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Delete Zone Group", "DeleteZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand CloneZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Clone Zone Group", "CloneZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand ImportZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Import Zone Group", "ImportZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveUpZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Move Up Zone Group", "MoveUpZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveDownZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Move Down Zone Group", "MoveDownZoneGroup", typeof(AssignODVolumeBinDialog));

        public static readonly System.Windows.Input.RoutedUICommand NewZoneCommand = new System.Windows.Input.RoutedUICommand("Create New Zone", "NewZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand DeleteZoneCommand = new System.Windows.Input.RoutedUICommand("Delete Zone", "DeleteZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand CloneZoneCommand = new System.Windows.Input.RoutedUICommand("Clone Zone", "CloneZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveUpZoneCommand = new System.Windows.Input.RoutedUICommand("Move Up Zone", "MoveUpZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveDownZoneCommand = new System.Windows.Input.RoutedUICommand("Move Down Zone", "MoveDownZone", typeof(AssignODVolumeBinDialog));

        /// <summary>
        /// The name passed here is the command's identifier and differs from the field name, for
        /// example "CreateNewMatrix" for NewTripMatrixCommand. Use the name string when looking a
        /// command up.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand NewTripMatrixCommand = new System.Windows.Input.RoutedUICommand("Create New Matrix", "CreateNewMatrix", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand DeleteTripMatrixCommand = new System.Windows.Input.RoutedUICommand("Delete Matrix", "DeleteMatrix", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand ImportTripMatrixCommand = new System.Windows.Input.RoutedUICommand("Import Matrix", "ImportMatrix", typeof(AssignODVolumeBinDialog));

        /// <summary>
        /// All dependency properties are registered here, once per type, before any instance
        /// exists. The fields are declared readonly without initializers, so any new property must
        /// also be assigned in this constructor or it stays null.
        /// </summary>
        static AssignODVolumeBinDialog()
        {
            // SortedZoneMCs and SortedZones carry no change callback. Replacing the collection
            // only updates bindings and runs no dialog logic.
            SortedZoneMCsProperty = System.Windows.DependencyProperty.Register("SortedZoneMCs", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.Data.AssignTripMatrixZoneMC>), typeof(AssignODVolumeBinDialog));
            SortedZonesProperty = System.Windows.DependencyProperty.Register("SortedZones", typeof(System.Collections.Generic.IEnumerable<AlroVex.SI.Data.AssignZone>), typeof(AssignODVolumeBinDialog));
            // Changing the selected zone group or trip matrix runs the instance handler through
            // this static callback. The cast assumes the property is only ever set on an
            // AssignODVolumeBinDialog, which holds because the owner type registered here is this
            // dialog.
            SelectedZoneGroupProperty = System.Windows.DependencyProperty.Register("SelectedZoneGroup", typeof(AlroVex.SI.Data.AssignVolumeBin), typeof(AssignODVolumeBinDialog),
                new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback((s, e) => ((AssignODVolumeBinDialog)s).SelectedZoneGroupChanged(e))));
            // Typing the selected matrix in the combo box also writes back here through a TwoWay
            // binding. The same selection change then reaches SelectedTripMatrixChanged and
            // comboboxTripMatrix_SelectionChanged, so keep both paths in mind when editing either
            // one.
            SelectedTripMatrixProperty = System.Windows.DependencyProperty.Register("SelectedTripMatrix", typeof(AlroVex.SI.Data.AssignTripMatrix), typeof(AssignODVolumeBinDialog),
                new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback((s, e) => ((AssignODVolumeBinDialog)s).SelectedTripMatrixChanged(e))));
            TripMatricesProperty = System.Windows.DependencyProperty.Register("TripMatrices", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.Data.AssignTripMatrix>), typeof(AssignODVolumeBinDialog));
            // The matrix size properties register with empty metadata. They start at zero (0.0 for
            // double, 0 for int) and raise no callback, so the layout code has to set them before
            // any binding uses them.
            MatrixHeightProperty = System.Windows.DependencyProperty.Register("MatrixHeight", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            MatrixWidthProperty = System.Windows.DependencyProperty.Register("MatrixWidth", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            SquareMatrixSizeProperty = System.Windows.DependencyProperty.Register("SquareMatrixSize", typeof(int), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            ColumnMatrixHeightProperty = System.Windows.DependencyProperty.Register("ColumnMatrixHeight", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            ColumnMatrixWidthProperty = System.Windows.DependencyProperty.Register("ColumnMatrixWidth", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            ColumnMatrixSizeProperty = System.Windows.DependencyProperty.Register("ColumnMatrixSize", typeof(int), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
        }

        /// <summary>
        /// Self-reference set at the start of InitializeComponent, so it is null until that method
        /// runs.
        /// </summary>
        internal AssignODVolumeBinDialog dialog;
        internal System.Windows.Input.CommandBinding commandNewZone;
        internal System.Windows.Input.CommandBinding commandDeleteZone;
        internal System.Windows.Input.CommandBinding commandCloneZone;
        internal System.Windows.Input.CommandBinding commandMoveUpZone;
        internal System.Windows.Input.CommandBinding commandMoveDownZone;
        internal System.Windows.Input.CommandBinding commandNewTripMatrix;
        internal System.Windows.Input.CommandBinding commandDeleteTripMatrix;
        internal System.Windows.Input.CommandBinding commandImportTripMatrix;
        internal System.Windows.Controls.TabControl tabControl;
        internal System.Windows.Controls.TabItem tabitemZoneData;
        internal System.Windows.Controls.Button buttonAddZone;
        internal System.Windows.Controls.Button buttonCloneZone;
        internal System.Windows.Controls.Button buttonMoveUpZone;
        internal System.Windows.Controls.Button buttonMoveDownZone;
        internal System.Windows.Controls.Button buttonDeleteZone;
        internal System.Windows.Controls.Grid gridZones;
        internal System.Windows.Controls.Primitives.ToggleButton togglebuttonSelectZones;
        internal System.Windows.Controls.ListBox listbox_Zones;
        internal System.Windows.Controls.TabItem tabitemTripMatrix;
        internal System.Windows.Controls.GroupBox groupboxTripMatrix;
        internal System.Windows.Controls.Button buttonNewMatrix;
        internal System.Windows.Controls.Button buttonImportMatrix;
        internal System.Windows.Controls.Button buttonDeleteMatrix;
        internal System.Windows.Controls.ComboBox comboboxTripMatrix;
        internal System.Windows.Controls.GroupBox groupboxTripMatrixEditor;
        internal System.Windows.Controls.Button Button_ResetToDefaults;
        internal System.Windows.Controls.ComboBox comboboxMovementClasses;
        internal AlroVex.SI.UI.Controls.ValidatedNumericBox txtbox_UnitTimeForVolumes;
        internal System.Windows.Controls.ComboBox comboboxMatrixType;
        internal AlroVex.SI.UI.Controls.CustomDataGrid2 dataGridTripMatrix;
        internal AlroVex.SI.UI.Controls.CustomDataGrid2 dataGridTripMatrix2;
        internal System.Windows.Controls.TabItem tabitemTripFactors;
        internal System.Windows.Controls.ComboBox comboboxTripMatrix2;
        internal System.Windows.Controls.ComboBox comboboxMovementClasses2;
        internal System.Windows.Controls.CheckBox GenerationChkbox;
        internal System.Windows.Controls.CheckBox AttractionChkbox;
        internal System.Windows.Controls.CheckBox GenerationAndAttractionChkbox;
        internal AlroVex.SI.UI.Controls.ValidatedNumericBox numericBoxPercentageStoppingCondition;
        internal AlroVex.SI.UI.Controls.ValidatedNumericBox numericBoxMaxStopIterations;
        internal System.Windows.Controls.ListBox listbox_TripFactors;

        /// <summary>
        /// The tree is built entirely in code. Each named field is assigned here, and the command
        /// bindings are added before the buttons that use their commands. Any control or binding
        /// added later must be created inside this method, or its field stays null.
        /// </summary>
        private void InitializeComponent()
        {
            this.dialog = this;

            // Item templates
            System.Windows.FrameworkElementFactory includeCheckBoxFactory = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            includeCheckBoxFactory.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler(IncludeXbox_Click));
            System.Windows.DataTemplate zoneItemTemplate = new System.Windows.DataTemplate { VisualTree = includeCheckBoxFactory };

            System.Windows.FrameworkElementFactory factorTextBoxFactory = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBox));
            factorTextBoxFactory.AddHandler(System.Windows.FrameworkElement.LoadedEvent, new System.Windows.RoutedEventHandler(TextBlock_Loaded));
            System.Windows.DataTemplate tripFactorItemTemplate = new System.Windows.DataTemplate { VisualTree = factorTextBoxFactory };

            // Command bindings
            this.commandNewZone = new System.Windows.Input.CommandBinding(NewZoneCommand);
            this.commandNewZone.CanExecute += commandCreateNewZone_CanExecute;
            this.commandNewZone.Executed += commandCreateNewZone_Executed;
            this.CommandBindings.Add(this.commandNewZone);

            this.commandDeleteZone = new System.Windows.Input.CommandBinding(DeleteZoneCommand);
            this.commandDeleteZone.CanExecute += commandDeleteZone_CanExecute;
            this.commandDeleteZone.Executed += commandDeleteZone_Executed;
            this.CommandBindings.Add(this.commandDeleteZone);

            this.commandCloneZone = new System.Windows.Input.CommandBinding(CloneZoneCommand);
            this.commandCloneZone.CanExecute += commandCloneZone_CanExecute;
            this.commandCloneZone.Executed += commandCloneZone_Executed;
            this.CommandBindings.Add(this.commandCloneZone);

            this.commandMoveUpZone = new System.Windows.Input.CommandBinding(MoveUpZoneCommand);
            this.commandMoveUpZone.CanExecute += commandMoveUpZone_CanExecute;
            this.commandMoveUpZone.Executed += commandMoveUpZone_Executed;
            this.CommandBindings.Add(this.commandMoveUpZone);

            this.commandMoveDownZone = new System.Windows.Input.CommandBinding(MoveDownZoneCommand);
            this.commandMoveDownZone.CanExecute += commandMoveDownZone_CanExecute;
            this.commandMoveDownZone.Executed += commandMoveDownZone_Executed;
            this.CommandBindings.Add(this.commandMoveDownZone);

            this.commandNewTripMatrix = new System.Windows.Input.CommandBinding(NewTripMatrixCommand);
            this.commandNewTripMatrix.CanExecute += commandCreateNewMatrix_CanExecute;
            this.commandNewTripMatrix.Executed += commandCreateNewMatrix_Executed;
            this.CommandBindings.Add(this.commandNewTripMatrix);

            this.commandDeleteTripMatrix = new System.Windows.Input.CommandBinding(DeleteTripMatrixCommand);
            this.commandDeleteTripMatrix.CanExecute += commandDeleteMatrix_CanExecute;
            this.commandDeleteTripMatrix.Executed += commandDeleteMatrix_Executed;
            this.CommandBindings.Add(this.commandDeleteTripMatrix);

            this.commandImportTripMatrix = new System.Windows.Input.CommandBinding(ImportTripMatrixCommand);
            this.commandImportTripMatrix.CanExecute += commandImportMatrix_CanExecute;
            this.commandImportTripMatrix.Executed += commandImportMatrix_Executed;
            this.CommandBindings.Add(this.commandImportTripMatrix);

            // Zone data tab
            this.buttonAddZone = new System.Windows.Controls.Button { Content = "Add", Command = NewZoneCommand };
            this.buttonCloneZone = new System.Windows.Controls.Button { Content = "Clone", Command = CloneZoneCommand };
            this.buttonMoveUpZone = new System.Windows.Controls.Button { Content = "Move Up", Command = MoveUpZoneCommand };
            this.buttonMoveDownZone = new System.Windows.Controls.Button { Content = "Move Down", Command = MoveDownZoneCommand };
            this.buttonDeleteZone = new System.Windows.Controls.Button { Content = "Delete", Command = DeleteZoneCommand };

            System.Windows.Controls.StackPanel zoneButtonsPanel = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            zoneButtonsPanel.Children.Add(this.buttonAddZone);
            zoneButtonsPanel.Children.Add(this.buttonCloneZone);
            zoneButtonsPanel.Children.Add(this.buttonMoveUpZone);
            zoneButtonsPanel.Children.Add(this.buttonMoveDownZone);
            zoneButtonsPanel.Children.Add(this.buttonDeleteZone);

            this.gridZones = new System.Windows.Controls.Grid();

            this.togglebuttonSelectZones = new System.Windows.Controls.Primitives.ToggleButton { Content = "Select Zones" };
            this.togglebuttonSelectZones.Click += toggleButtonSelectZones_Click;

            this.listbox_Zones = new System.Windows.Controls.ListBox { ItemTemplate = zoneItemTemplate };
            this.listbox_Zones.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("SortedZones") { Source = this });

            System.Windows.Controls.StackPanel zoneDataPanel = new System.Windows.Controls.StackPanel();
            zoneDataPanel.Children.Add(zoneButtonsPanel);
            zoneDataPanel.Children.Add(this.gridZones);
            zoneDataPanel.Children.Add(this.togglebuttonSelectZones);
            zoneDataPanel.Children.Add(this.listbox_Zones);

            this.tabitemZoneData = new System.Windows.Controls.TabItem { Header = "Zone Data", Content = zoneDataPanel };

            // Trip matrix tab
            this.buttonNewMatrix = new System.Windows.Controls.Button { Content = "New", Command = NewTripMatrixCommand };
            this.buttonImportMatrix = new System.Windows.Controls.Button { Content = "Import", Command = ImportTripMatrixCommand };
            this.buttonDeleteMatrix = new System.Windows.Controls.Button { Content = "Delete", Command = DeleteTripMatrixCommand };

            this.comboboxTripMatrix = new System.Windows.Controls.ComboBox();
            this.comboboxTripMatrix.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("TripMatrices") { Source = this });
            this.comboboxTripMatrix.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new System.Windows.Data.Binding("SelectedTripMatrix") { Source = this, Mode = System.Windows.Data.BindingMode.TwoWay });
            this.comboboxTripMatrix.SelectionChanged += comboboxTripMatrix_SelectionChanged;

            System.Windows.Controls.StackPanel tripMatrixPanel = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            tripMatrixPanel.Children.Add(this.buttonNewMatrix);
            tripMatrixPanel.Children.Add(this.buttonImportMatrix);
            tripMatrixPanel.Children.Add(this.buttonDeleteMatrix);
            tripMatrixPanel.Children.Add(this.comboboxTripMatrix);

            this.groupboxTripMatrix = new System.Windows.Controls.GroupBox { Header = "Trip Matrix", Content = tripMatrixPanel };

            this.Button_ResetToDefaults = new System.Windows.Controls.Button { Content = "Reset to Defaults" };
            this.Button_ResetToDefaults.Click += Button_ResetToDefaults_Click;

            this.comboboxMovementClasses = new System.Windows.Controls.ComboBox();
            this.comboboxMovementClasses.SelectionChanged += comboboxTripMatrix_SelectionChanged;

            this.txtbox_UnitTimeForVolumes = new AlroVex.SI.UI.Controls.ValidatedNumericBox();

            this.comboboxMatrixType = new System.Windows.Controls.ComboBox();
            this.comboboxMatrixType.SelectionChanged += comboboxTripMatrix_SelectionChanged;

            this.dataGridTripMatrix = new AlroVex.SI.UI.Controls.CustomDataGrid2();
            this.dataGridTripMatrix2 = new AlroVex.SI.UI.Controls.CustomDataGrid2();

            System.Windows.Controls.StackPanel matrixEditorPanel = new System.Windows.Controls.StackPanel();
            matrixEditorPanel.Children.Add(this.Button_ResetToDefaults);
            matrixEditorPanel.Children.Add(this.comboboxMovementClasses);
            matrixEditorPanel.Children.Add(this.txtbox_UnitTimeForVolumes);
            matrixEditorPanel.Children.Add(this.comboboxMatrixType);
            matrixEditorPanel.Children.Add(this.dataGridTripMatrix);
            matrixEditorPanel.Children.Add(this.dataGridTripMatrix2);

            this.groupboxTripMatrixEditor = new System.Windows.Controls.GroupBox { Header = "Trip Matrix Editor", Content = matrixEditorPanel };

            System.Windows.Controls.StackPanel tripMatrixTabPanel = new System.Windows.Controls.StackPanel();
            tripMatrixTabPanel.Children.Add(this.groupboxTripMatrix);
            tripMatrixTabPanel.Children.Add(this.groupboxTripMatrixEditor);

            this.tabitemTripMatrix = new System.Windows.Controls.TabItem { Header = "Trip Matrix", Content = tripMatrixTabPanel };

            // Trip factors tab
            this.comboboxTripMatrix2 = new System.Windows.Controls.ComboBox();
            this.comboboxTripMatrix2.SetBinding(System.Windows.Controls.ItemsControl.ItemsSourceProperty, new System.Windows.Data.Binding("TripMatrices") { Source = this });
            this.comboboxTripMatrix2.SelectionChanged += comboboxTripMatrix2_SelectionChanged;

            this.comboboxMovementClasses2 = new System.Windows.Controls.ComboBox();
            this.comboboxMovementClasses2.SelectionChanged += comboboxMovementClasses2_SelectionChanged;

            this.GenerationChkbox = new System.Windows.Controls.CheckBox { Content = "Generation" };
            this.GenerationChkbox.Checked += GenerationChkbox_Click;

            this.AttractionChkbox = new System.Windows.Controls.CheckBox { Content = "Attraction" };
            this.AttractionChkbox.Checked += AttractionChkbox_Click;

            this.GenerationAndAttractionChkbox = new System.Windows.Controls.CheckBox { Content = "Generation and Attraction" };
            this.GenerationAndAttractionChkbox.Checked += GenerationAndAttractionChkbox_Checked;

            this.numericBoxPercentageStoppingCondition = new AlroVex.SI.UI.Controls.ValidatedNumericBox();
            this.numericBoxMaxStopIterations = new AlroVex.SI.UI.Controls.ValidatedNumericBox();

            this.listbox_TripFactors = new System.Windows.Controls.ListBox { ItemTemplate = tripFactorItemTemplate };
            this.listbox_TripFactors.Loaded += listbox_TripFactors_Loaded_1;

            System.Windows.Controls.StackPanel tripFactorsPanel = new System.Windows.Controls.StackPanel();
            tripFactorsPanel.Children.Add(this.comboboxTripMatrix2);
            tripFactorsPanel.Children.Add(this.comboboxMovementClasses2);
            tripFactorsPanel.Children.Add(this.GenerationChkbox);
            tripFactorsPanel.Children.Add(this.AttractionChkbox);
            tripFactorsPanel.Children.Add(this.GenerationAndAttractionChkbox);
            tripFactorsPanel.Children.Add(this.numericBoxPercentageStoppingCondition);
            tripFactorsPanel.Children.Add(this.numericBoxMaxStopIterations);
            tripFactorsPanel.Children.Add(this.listbox_TripFactors);

            this.tabitemTripFactors = new System.Windows.Controls.TabItem { Header = "Trip Factors", Content = tripFactorsPanel };

            this.tabControl = new System.Windows.Controls.TabControl();
            this.tabControl.Items.Add(this.tabitemZoneData);
            this.tabControl.Items.Add(this.tabitemTripMatrix);
            this.tabControl.Items.Add(this.tabitemTripFactors);

            this.Content = this.tabControl;
        }
    }
}
