/*
 * Defines a change-notifying label item for the zone grids, plus the routed commands and
 * dependency properties the dialog exposes for zone groups, zones and trip matrices. The label
 * raises its changing event before, and its changed event after, each real change made through its
 * properties. The commands are static and shared by every dialog instance. The static constructor
 * registers each dependency property once per type and wires the selected zone group and selected
 * trip matrix properties to instance callbacks.
 */
namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinDialog : AlroVex.SI.UI.Controls.MasterVolumeStoreBasedDialog
    {

        public partial class DataItemZoneLabel : System.ComponentModel.INotifyPropertyChanging, System.ComponentModel.INotifyPropertyChanged
        {
            string content;
            /// <summary>
            /// Shared by all instances and passed as the arguments of each changing notification,
            /// whatever property is changing.
            /// </summary>
            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs;
            
            public string Content
            {
                get
                {
                    return this.content; 
                }
                set
                {
                    // Equal strings return early, so setting the same text twice raises no events;
                    // the changing notification fires before the field is written, so handlers
                    // still see the old text.
                    if ((this.content != value))
                    {
                        this.SendPropertyChanging();
                        this.content = value;
                        this.SendPropertyChanged("content");
                    }
                }
            }

            /// <summary>
            /// Grid position and bounds of the label; these are plain fields, so writing them
            /// raises no notifications.
            /// </summary>
            public int ZoneRowNumber;
            public int ZoneColumnNumber;
            public int ZoneMaxRowNumber;
            public int ZoneMaxColumnNumber;
            
            /// <summary>
            /// Public backing field: writing it directly skips both events, so changes that bound
            /// UI must see have to go through IsEnabled.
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
                    if ((this.isEnabled != value))
                    {
                        this.SendPropertyChanging();
                        this.isEnabled = value;
                        this.SendPropertyChanged("IsEnabled");
                    }
                }
            }
            /// <summary>
            /// Starts the text as an empty string instead of null; no handler can be attached yet,
            /// so this first assignment raises nothing.
            /// </summary>
            public DataItemZoneLabel() 
            {
                this.Content = "";
            }

            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

            /// <summary>
            /// Checks for subscribers first, so a label that nothing observes raises no event.
            /// </summary>
            protected virtual void SendPropertyChanging()
            {
                if ((this.PropertyChanging != null))
                {
                    this.PropertyChanging(this, emptyChangingEventArgs);
                }
            }

            protected virtual void SendPropertyChanged(string propertyName)
            {
                if ((this.PropertyChanged != null))
                {
                    // A new argument object is built per call and carries the name passed in by
                    // the setter.
                    this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
                }
            }
        }

        /// <summary>
        /// Static routed commands shared by every dialog; each pairs display text with a command
        /// name and names the dialog as owner. Executing one has an effect only where a
        /// CommandBinding reacts to it.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand NewZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Create New Zone Group", "NewZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand DeleteZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Delete Zone Group", "DeleteZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand CloneZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Clone Zone Group", "CloneZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand ImportZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Import Zone Group", "ImportZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveUpZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Move Up Zone Group", "MoveUpZoneGroup", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveDownZoneGroupCommand = new System.Windows.Input.RoutedUICommand("Move Down Zone Group", "MoveDownZoneGroup", typeof(AssignODVolumeBinDialog));

        /// <summary>
        /// Same pattern for single zones; unlike zone groups, zones have no import command.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand NewZoneCommand = new System.Windows.Input.RoutedUICommand("Create New Zone", "NewZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand DeleteZoneCommand = new System.Windows.Input.RoutedUICommand("Delete Zone", "DeleteZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand CloneZoneCommand = new System.Windows.Input.RoutedUICommand("Clone Zone", "CloneZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveUpZoneCommand = new System.Windows.Input.RoutedUICommand("Move Up Zone", "MoveUpZone", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand MoveDownZoneCommand = new System.Windows.Input.RoutedUICommand("Move Down Zone", "MoveDownZone", typeof(AssignODVolumeBinDialog));

        /// <summary>
        /// Trip matrix commands; their names (CreateNewMatrix, DeleteMatrix, ImportMatrix) differ
        /// from the field names, which matters to anything that looks a command up by name.
        /// </summary>
        public static readonly System.Windows.Input.RoutedUICommand NewTripMatrixCommand = new System.Windows.Input.RoutedUICommand("Create New Matrix", "CreateNewMatrix", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand DeleteTripMatrixCommand = new System.Windows.Input.RoutedUICommand("Delete Matrix", "DeleteMatrix", typeof(AssignODVolumeBinDialog));
        public static readonly System.Windows.Input.RoutedUICommand ImportTripMatrixCommand = new System.Windows.Input.RoutedUICommand("Import Matrix", "ImportMatrix", typeof(AssignODVolumeBinDialog));

        /// <summary>
        /// Runs once per type, after the static command fields above are initialized. Registering
        /// the same property name twice for this owner would throw, so each property is registered
        /// only here.
        /// </summary>
        static AssignODVolumeBinDialog()
        {
            SortedZoneMCsProperty = System.Windows.DependencyProperty.Register("SortedZoneMCs", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.Data.AssignTripMatrixZoneMC>), typeof(AssignODVolumeBinDialog));
            SortedZonesProperty = System.Windows.DependencyProperty.Register("SortedZones", typeof(System.Collections.Generic.IEnumerable<AlroVex.SI.Data.AssignZone>), typeof(AssignODVolumeBinDialog));
            // The callback casts the sender back to the dialog and forwards the change arguments,
            // whose OldValue and NewValue hold the previous and new zone group; WPF calls it only
            // when the value actually changes.
            SelectedZoneGroupProperty = System.Windows.DependencyProperty.Register("SelectedZoneGroup", typeof(AlroVex.SI.Data.AssignVolumeBin), typeof(AssignODVolumeBinDialog),
                new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback((s, e) => ((AssignODVolumeBinDialog)s).SelectedZoneGroupChanged(e))));
            // Same forwarding as for the zone group, so a change of selected trip matrix reaches
            // the instance handler with both old and new matrix.
            SelectedTripMatrixProperty = System.Windows.DependencyProperty.Register("SelectedTripMatrix", typeof(AlroVex.SI.Data.AssignTripMatrix), typeof(AssignODVolumeBinDialog),
                new System.Windows.PropertyMetadata(new System.Windows.PropertyChangedCallback((s, e) => ((AssignODVolumeBinDialog)s).SelectedTripMatrixChanged(e))));
            TripMatricesProperty = System.Windows.DependencyProperty.Register("TripMatrices", typeof(System.Collections.ObjectModel.ObservableCollection<AlroVex.SI.Data.AssignTripMatrix>), typeof(AssignODVolumeBinDialog));
            // Metadata with no default value leaves these at the type default, 0.0 for the double
            // sizes and 0 for the int sizes, until the dialog sets them.
            MatrixHeightProperty = System.Windows.DependencyProperty.Register("MatrixHeight", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            MatrixWidthProperty = System.Windows.DependencyProperty.Register("MatrixWidth", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            SquareMatrixSizeProperty = System.Windows.DependencyProperty.Register("SquareMatrixSize", typeof(int), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            ColumnMatrixHeightProperty = System.Windows.DependencyProperty.Register("ColumnMatrixHeight", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            ColumnMatrixWidthProperty = System.Windows.DependencyProperty.Register("ColumnMatrixWidth", typeof(double), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
            ColumnMatrixSizeProperty = System.Windows.DependencyProperty.Register("ColumnMatrixSize", typeof(int), typeof(AssignODVolumeBinDialog), new System.Windows.UIPropertyMetadata());
        }

    }
}
