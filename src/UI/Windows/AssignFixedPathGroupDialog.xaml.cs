/*
 * Runs a dialog whose DataGrid is built from a DataTable in which every cell holds a notifying
 * item object instead of a plain value. A rebuild first unhooks handlers from the old table's
 * items, then adds eight typed columns in a fixed order, fills rows and binds the table's
 * DefaultView. AutoGeneratingColumn then swaps each generated column for a template column chosen
 * by item type and column name, and Loaded handlers on the cell controls pick a cell style from
 * each item's row-number fields. Clicking the Apply or Show MCs header toggles that column for all
 * enabled rows, and the isCheckboxShownMCSetProgrammatically flag keeps checkbox changes made by
 * code from starting another rebuild.
 */
using Microsoft.Extensions.Logging;
using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.Extension;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using static AlroVex.SI.Resources.StringResources;

namespace AlroVex.SI.UI.Windows;

public partial class AssignFixedPathGroupDialog : MasterAssignBasedDialog
{
    /// <summary>
    /// The flag is raised before InitializeComponent, so Checked events that fire while the XAML
    /// loads do not rebuild the table through CheckBox2_Checked. It stays raised until
    /// dataGridFixedRoutes_Loaded or the first CheckboxDataGrid_Loaded clears it.
    /// </summary>
    public AssignFixedPathGroupDialog()
    {
        isCheckboxShownMCSetProgrammatically = true;

        InitializeComponent();
    }

    /// <summary>
    /// Cell item shared by the "Apply" and "Show MCs" columns. SelectOrDeselectAllRows reads and
    /// writes IsApplied on the item in column 0, and DisplayOrHideAllMCs reads and writes
    /// IsMCsShown on the item in column 1. CheckboxDataGrid_Loaded reads the row-number fields to
    /// choose the cell style.
    /// </summary>
    public class DataItemRouteSelection : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private object fixedRoute;
        private string content;
        /// <summary>
        /// The four row-number fields are plain public fields, so writing them raises no change
        /// events. The Loaded handlers compare them to pick a cell style: the item's own row, the
        /// last row of its route, and the highest row in the grid.
        /// </summary>
        public int RouteItemRowNumber;
        public int RouteItemColumnNumber;
        public int RouteItemMaxRowNumber;
        public int RouteItemLastRowInRouteNumber;
        /// <summary>
        /// Writing this field directly skips both change events; only the IsEnabled property raises
        /// them. The bulk toggles and ClearRouteDataItemsHandlers act only on items whose IsEnabled
        /// is true.
        /// </summary>
        public bool isEnabled;
        private bool isApplied;
        private bool isMCsShown;

        /// <summary>
        /// Content is set through its setter, so the events run, but a new item has no subscribers
        /// yet and the value simply becomes "".
        /// </summary>
        public DataItemRouteSelection()
        {
            Content = "";
        }

        public string Content
        {
            get { return content; }
            // Each setter raises PropertyChanging before the write and PropertyChanged after it,
            // and raises both even when the new value equals the old one.
            set
            {
                SendPropertyChanging();
                content = value;
                SendPropertyChanged("content");
            }
        }

        public object FixedRoute
        {
            get { return fixedRoute; }
            set
            {
                SendPropertyChanging();
                fixedRoute = value;
                SendPropertyChanged("FixedRoute");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                SendPropertyChanging();
                isEnabled = value;
                SendPropertyChanged("IsEnabled");
            }
        }

        public bool IsApplied
        {
            get { return isApplied; }
            set
            {
                SendPropertyChanging();
                isApplied = value;
                SendPropertyChanged("IsApplied");
            }
        }

        public bool IsMCsShown
        {
            get { return isMCsShown; }
            set
            {
                SendPropertyChanging();
                isMCsShown = value;
                SendPropertyChanged("IsMCsShown");
            }
        }

        #region INotifyPropertyChanging Members

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Perform changes to the property here
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            // One shared args instance with an empty name is used for every property, so a
            // PropertyChanging listener cannot tell which property is about to change.
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        // Empty changing event args to save repeated allocations by PropertyChanging event
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners. </param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            // A new args object is built on every call, carrying the name the setter passed in.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// Cell item for the "Route Name" column. ComboboxDataGrid_Loaded and TextBlockDataGrid_Loaded3
    /// read its row-number fields to style the cell. ClearRouteDataItemsHandlers never touches this
    /// type.
    /// </summary>
    public class DataItemRouteNameLabel : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private string content;
        public int RouteItemRowNumber;
        public int RouteItemColumnNumber;
        public int RouteItemMaxRowNumber;
        public int RouteItemLastRowInRouteNumber;
        public bool isEnabled;
        private IEnumerable itemSource;

        public DataItemRouteNameLabel()
        {
            Content = "";
        }

        public string Content
        {
            get { return content; }
            set
            {
                SendPropertyChanging();
                content = value;
                SendPropertyChanged("content");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                SendPropertyChanging();
                isEnabled = value;
                SendPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Replacing the collection raises both events. Changes made inside the collection raise
        /// none from this item.
        /// </summary>
        public IEnumerable ItemSource
        {
            get => itemSource;
            set
            {
                SendPropertyChanging();
                itemSource = value;
                SendPropertyChanged("ItemSource");
            }
        }

        #region INotifyPropertyChanging Members

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Perform changes to the property here
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        // Empty changing event args to save repeated allocations by PropertyChanging event
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners. </param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            // Checking for null and then invoking gives the same result as the ?. form used in the
            // other item classes.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }

    /// <summary>
    /// Cell item shared by the "Route ID" and "MC" columns; the column name decides which template
    /// shows it. ClearRouteDataItemsHandlers removes RouteIDDataPropertyChanged from every instance
    /// it finds. TextBlockDataGrid_Loaded disables an instance whose Content is "Total".
    /// </summary>
    public class DataItemRouteIDMCLabel : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private object fixedRoute;
        private enumSIFixedRouteIDMCDisplayContent contentType;
        private string content;
        public int RouteItemRowNumber;
        public int RouteItemColumnNumber;
        public int RouteItemMaxRowNumber;
        public int RouteItemLastRowInRouteNumber;
        public bool isEnabled;

        public DataItemRouteIDMCLabel()
        {
            Content = "";
        }

        public string Content
        {
            get { return content; }
            set
            {
                SendPropertyChanging();
                content = value;
                SendPropertyChanged("content");
            }
        }

        public object FixedRoute
        {
            get { return fixedRoute; }
            set
            {
                SendPropertyChanging();
                fixedRoute = value;
                SendPropertyChanged("FixedRoute");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                SendPropertyChanging();
                isEnabled = value;
                SendPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// The display kind is stored and announced like the other properties; no other member of
        /// this class reacts to it.
        /// </summary>
        public enumSIFixedRouteIDMCDisplayContent ContentType
        {
            get { return contentType; }
            set
            {
                SendPropertyChanging();
                contentType = value;
                SendPropertyChanged("ContentType");
            }
        }

        #region INotifyPropertyChanging Members

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Perform changes to the property here
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        // Empty changing event args to save repeated allocations by PropertyChanging event
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners. </param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// Cell item shared by the "Volume (veh)", "Flow Scale" and "Growth rate (per year)" columns,
    /// holding a double value. ClearRouteDataItemsHandlers removes RouteMCDataPropertyChanged only
    /// from instances whose IsEnabled is true. validNumericBoxDataGrid_Loaded reads the row-number
    /// fields to choose the cell style.
    /// </summary>
    public class DataItemRouteMC : INotifyPropertyChanging, INotifyPropertyChanged
    {
        private enumSIFixedRouteMCDisplayContent contentType;
        private double numericContent;
        private object routeMC;
        public int RouteItemMaxRowNumber;
        public int RouteItemRowNumber;
        public int RouteItemColumnNumber;
        public int RouteItemLastRowInRouteNumber;
        /// <summary>
        /// Unlike the other item classes, this enabled flag is private, so IsEnabled is the only
        /// way to change it, and every change raises events.
        /// </summary>
        private bool isEnabled;
        private double minValue;

        public DataItemRouteMC()
        {
            // A new item starts at 0, set through the setter; with no subscribers yet, no listener
            // sees it.
            NumericContent = 0d;
        }

        public double NumericContent
        {
            get
            {
                return numericContent;
            }
            set
            {
                SendPropertyChanging();
                numericContent = value;
                SendPropertyChanged("NumericContent");
            }

        }

        public enumSIFixedRouteMCDisplayContent ContentType
        {
            get { return contentType; }
            set
            {
                SendPropertyChanging();
                contentType = value;

                if (value == enumSIFixedRouteMCDisplayContent.FlowScale)
                    minValue = 10;

                SendPropertyChanged("ContentType");
            }
        }

        public object RouteMC
        {
            get { return routeMC; }
            set
            {
                SendPropertyChanging();
                routeMC = value;
                SendPropertyChanged("RouteMC");
            }
        }

        public bool IsEnabled
        {
            get { return isEnabled; }
            set
            {
                SendPropertyChanging();
                isEnabled = value;
                SendPropertyChanged("IsEnabled");
            }
        }

        #region INotifyPropertyChanging Members

        /// <summary>
        /// Occurs when a property value is changing.
        /// </summary>
        public event PropertyChangingEventHandler PropertyChanging;

        /// <summary>
        /// Perform changes to the property here
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            PropertyChanging?.Invoke(this, emptyChangingEventArgs);
        }

        // Empty changing event args to save repeated allocations by PropertyChanging event
        private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(string.Empty);

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value has changed
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that a property value has changed.
        /// </summary>
        /// <param name="propertyName">Name of the property used to notify listeners. </param>
        protected virtual void SendPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

    /// <summary>
    /// Routed commands with a display text and a name, held in static fields so a single instance
    /// exists for the whole program.
    /// </summary>
    public static readonly RoutedUICommand NewFixedPathGroupCommand = new RoutedUICommand("Create New Fixed Path Group", "NewFixedPathGroup", typeof(AssignFixedRouteVolumeBinDialog));
    public static readonly RoutedUICommand DeleteFixedPathGroupCommand = new RoutedUICommand("Delete Fixed Path Group", "DeleteFixedPathGroup", typeof(AssignFixedRouteVolumeBinDialog));
    public static readonly RoutedUICommand CloneFixedPathGroupCommand = new RoutedUICommand("Clone Fixed Path Group", "CloneFixedPathGroup", typeof(AssignFixedRouteVolumeBinDialog));
    /// <summary>
    /// While this flag is true, CheckBox2_Checked skips its rebuild. The rebuild paths and the Show
    /// MCs header click raise it before checkbox values change by code. dataGridFixedRoutes_Loaded,
    /// the first CheckboxDataGrid_Loaded, or the end of the header click clears it, so that later
    /// user clicks rebuild the table again.
    /// </summary>
    private bool isCheckboxShownMCSetProgrammatically;
    /// <summary>
    /// DefaultView of the table currently bound to the grid, stored by
    /// InitialiseDataGridProperties. The header-click toggles read it, and so does handler cleanup
    /// when the assign scheme is cleared; it stays null until the first build.
    /// </summary>
    private DataView dataGridDataView;


    /// <summary>
    /// When the assign scheme is cleared, handlers are removed from the current table's items so
    /// they no longer point back into this dialog. The view itself is kept and the grid still shows
    /// it.
    /// </summary>
    protected override void SelectedAssignSchemePropertyChanged(DependencyPropertyChangedEventArgs args)
    {
        if (AssignScheme == null)
        {
            if (dataGridDataView != null)
                ClearRouteDataItemsHandlers(dataGridDataView);
        }
    }

    /// <summary>
    /// Dependency property read and written through GetValue/SetValue, so it can be bound from
    /// XAML. Because the metadata has no default, it starts as false.
    /// </summary>
    public bool DisplayBlueText
    {
        get { return (bool)GetValue(DisplayBlueTextProperty); }
        set { SetValue(DisplayBlueTextProperty, value); }
    }

    /// <summary>
    /// Dependency property for the error text; it starts as null because its metadata gives no
    /// default.
    /// </summary>
    public string ErrorInfoText
    {
        get { return (string)GetValue(ErrorInfoTextProperty); }
        set { SetValue(ErrorInfoTextProperty, value); }
    }

    public static DependencyProperty DisplayBlueTextProperty = DependencyProperty.Register("DisplayBlueText", typeof(bool), typeof(AssignFixedPathGroupDialog), new PropertyMetadata());

    public static DependencyProperty ErrorInfoTextProperty = DependencyProperty.Register("ErrorInfoText", typeof(string), typeof(AssignFixedPathGroupDialog), new PropertyMetadata());

    private void SelectedFixedRouteChanged(DependencyPropertyChangedEventArgs e)
    {
        
    }

    private void CreateOrSetAssignSchemePathVolumeSet()
    {
        
    }

    private void UpdateFixedPathDataset()
    {
   
    }

    private void dialog_Loaded(object sender, RoutedEventArgs e)
    {
        
    }

    private void checkboxSelectAllRoutes_Click(object sender, RoutedEventArgs e)
    {
    }

    private void comboboxMovementClass_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        UpdateFixedPathDataset();
    }

    protected override void DoAcceptChanges()
    {
        base.DoAcceptChanges();
    }

    /// <summary>
    /// The flag is raised before the rebuild, so Checked events fired while the new checkbox cells
    /// bind their values do not call back into this method. The sender argument is never read.
    /// </summary>
    private void UpdateFixedPathTable(object sender = null)
    {
        isCheckboxShownMCSetProgrammatically = true;
        InitialiseDataGridFixedRoutes();
    }

    /// <summary>
    /// The order of steps matters. Handlers are removed from the old items before the old table is
    /// replaced, columns are added before rows so that rows match the schema, and the view is bound
    /// last, so column generation sees the finished table. Nothing happens while the grid field is
    /// still null.
    /// </summary>
    private void InitialiseDataGridFixedRoutes()
    {
        if (dataGridFixedRoutes != null)
        {
            if (dataGridFixedRoutes.ItemsSource != null)
            {
                // The previous source is the DefaultView set by InitialiseDataGridProperties,
                // whose Table gives access to the old rows.
                DataView dataView = dataGridFixedRoutes.ItemsSource as DataView;
                ClearRouteDataItemsHandlers(dataView);
            }

            DataTable dataTable = new DataTable();

            PopulateDataGridColumns(dataTable);

            PopulateDataGridSquareMatrixRows(dataTable);

            InitialiseDataGridProperties(dataTable);
        }
    }

    /// <summary>
    /// The order of these calls fixes the column positions. "Apply" must stay at index 0 and "Show
    /// MCs" at index 1, because SelectOrDeselectAllRows and DisplayOrHideAllMCs read ItemArray[0]
    /// and ItemArray[1].
    /// </summary>
    private void PopulateDataGridColumns(DataTable dataTable)
    {
        PopulateDataGridSquareMatrixColumns(dataTable, "Apply");

        PopulateDataGridSquareMatrixColumns(dataTable, "Show MCs");

        PopulateDataGridSquareMatrixColumns(dataTable, "Route ID");

        PopulateDataGridSquareMatrixColumns(dataTable, "Route Name");

        PopulateDataGridSquareMatrixColumns(dataTable, "MC");

        PopulateDataGridSquareMatrixColumns(dataTable, "Volume (veh)");

        PopulateDataGridSquareMatrixColumns(dataTable, "Flow Scale");

        PopulateDataGridSquareMatrixColumns(dataTable, "Growth rate (per year)");
    }

    private void InitialiseDataGridProperties(DataTable dataTable)
    {
        dataGridFixedRoutes.CanUserAddRows = false;
        dataGridFixedRoutes.HeadersVisibility = DataGridHeadersVisibility.Column;
        // With generation on, binding the view creates one column per DataTable column, and each
        // passes through DataGridFixedRouteTable_AutoGeneratingColumn before it is added.
        dataGridFixedRoutes.AutoGenerateColumns = true;
        dataGridFixedRoutes.AutoGeneratingColumn += DataGridFixedRouteTable_AutoGeneratingColumn;
        // With virtualization off, every row and cell gets its own container. The styles set from
        // the Loaded handlers therefore stay on their own cells instead of being carried to other
        // rows when containers are reused on scroll.
        dataGridFixedRoutes.EnableColumnVirtualization = false;
        dataGridFixedRoutes.EnableRowVirtualization = false;
        dataGridFixedRoutes.ItemsSource = dataTable.DefaultView;
        dataGridFixedRoutes.GridLinesVisibility = DataGridGridLinesVisibility.All;
        // The paste handler is removed before it is added, so repeated rebuilds leave exactly one
        // subscription and each paste is handled once.
        DataObject.RemovePastingHandler(dataGridFixedRoutes, OnPaste);
        DataObject.AddPastingHandler(dataGridFixedRoutes, OnPaste);
        // The view is kept for the header-click toggles and for handler cleanup when the scheme is
        // cleared.
        dataGridDataView = dataTable.DefaultView;
    }

    /// <summary>
    /// Walks the underlying table's rows, not the view, so rows that a sort or filter hides are
    /// covered as well. ItemArray returns a new array, but its elements are the same item objects
    /// that are bound to the cells, so unsubscribing on them takes effect. Removing a handler that
    /// was never added does nothing, so calling this twice on the same view is harmless.
    /// </summary>
    private void ClearRouteDataItemsHandlers(DataView dataView)
    {
        int numColumns = dataView.Count;
        DataRowCollection dataRowCollection = dataView.Table.Rows;
        int routeCount = dataRowCollection.Count;
        for (int routeIndex = 0; routeIndex < routeCount; routeIndex++)
        {
            object[] rowItemArray = dataRowCollection[routeIndex].ItemArray;
            for (int columnIndex = 0; columnIndex < rowItemArray.Length; columnIndex++)
            {
                object content = rowItemArray[columnIndex];

                // Both casts are tried on each cell, and the DataItemRouteMC case is checked
                // first. DataItemRouteSelection and DataItemRouteNameLabel cells match neither
                // cast and are skipped.
                DataItemRouteMC dataItemRouteMC = content as DataItemRouteMC;

                DataItemRouteIDMCLabel dataItemRouteIDMCLabel = content as DataItemRouteIDMCLabel;

                if (dataItemRouteMC != null)
                {
                    // A disabled DataItemRouteMC keeps any RouteMCDataPropertyChanged subscription
                    // it has, because only enabled items are unhooked here.
                    if (dataItemRouteMC.IsEnabled)
                        dataItemRouteMC.PropertyChanged -= RouteMCDataPropertyChanged;
                }
                else if (dataItemRouteIDMCLabel != null)
                    dataItemRouteIDMCLabel.PropertyChanged -= RouteIDDataPropertyChanged;
            }
        }
    }

    private void PopulateDataGridSquareMatrixRows(DataTable dt)
    {
    }

    /// <summary>
    /// Maps a header to the type of item its cells hold, and the header string also becomes the
    /// column name that AutoGeneratingColumn sees as e.PropertyName. "Route ID" and "MC" share one
    /// type, and the three numeric columns share another, so the template choice has to test the
    /// name as well as the type. An unknown header adds no column.
    /// </summary>
    private void PopulateDataGridSquareMatrixColumns(DataTable dt, string routeColumnHeader)
    {
        switch (routeColumnHeader)
        {
            case "Apply":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteSelection));
                break;
            case "Show MCs":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteSelection));
                break;
            case "Route ID":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteIDMCLabel));
                break;
            case "Route Name":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteNameLabel));
                break;
            case "MC":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteIDMCLabel));
                break;
            case "Volume (veh)":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteMC));
                break;
            case "Flow Scale":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteMC));
                break;
            case "Growth rate (per year)":
                dt.Columns.Add(routeColumnHeader, typeof(DataItemRouteMC));
                break;
        }
    }

    private void RouteMCDataPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    private void RouteIDDataPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
    }

    private void DataGridFixedRouteTable_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
    {
        DataTemplate Template = null;

        if (e.PropertyType == typeof(DataItemRouteSelection) && e.PropertyName == "Apply")
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteCheckboxColumn") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteSelection) && e.PropertyName == "Show MCs")
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteCheckbox2Column") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteIDMCLabel) && e.PropertyName == "Route ID")
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteIDLabelColumn") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteIDMCLabel))
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteMCLabelColumn") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteNameLabel))
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteNameColumn") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteMC) && e.PropertyName == "Volume (veh)")
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteMCVolumeColumn") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteMC) && e.PropertyName == "Flow Scale")
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteMCFlowScaleColumn") as DataTemplate;
        else if (e.PropertyType == typeof(DataItemRouteMC) && e.PropertyName == "Growth rate (per year)")
            Template = TryFindResource("datatemplateFixedRouteDataGridRouteMCGrowthRateColumn") as DataTemplate;
        if (Template != null)
        {
            // Minimum, maximum and width are set equal, so columns cannot be resized. "Route ID"
            // and both selection columns are 60 wide; every other column is 120.
            DataGridTemplateColumn templateColumn = new DataGridTemplateColumn()
            {
                CellTemplate = Template,
                Header = e.Column.Header,
                HeaderTemplate = e.Column.HeaderTemplate,
                HeaderStringFormat = e.Column.HeaderStringFormat,
                SortMemberPath = e.PropertyName,
                MaxWidth = e.PropertyName == "Route ID" || e.PropertyType == typeof(DataItemRouteSelection)
                    ? 60
                    : 120,
                MinWidth = e.PropertyName == "Route ID" || e.PropertyType == typeof(DataItemRouteSelection)
                    ? 60
                    : 120,
                Width = e.PropertyName == "Route ID" || e.PropertyType == typeof(DataItemRouteSelection) ? 60 : 120,
            };

            // Assigning e.Column makes the grid add the template column in place of the text
            // column it generated.
            e.Column = templateColumn;
        }
    }

    /// <summary>
    /// Handles pastes into the grid through the ExecutePaste extension, which returns a success
    /// flag and a message. The default (true, "") means a paste from any other sender shows no
    /// warning. Marking the event handled and cancelling the command stops the normal paste into
    /// the focused cell editor, whatever the outcome.
    /// </summary>
    private void OnPaste(object sender, DataObjectPastingEventArgs e)
    {
        var Copied = new Tuple<bool, string>(true, "");

        if (sender == dataGridFixedRoutes)
            Copied = dataGridFixedRoutes.ExecutePaste(enumSITripMatrixDataGridType.DataGridFixedRoute, "Volume");

        e.Handled = true;

        if (!Copied.Item1)
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.ContextIdle,
                new Action(() => showWarningMessage(Copied.Item2)));

        e.CancelCommand();
    }

    /// <summary>
    /// The first checkbox cell that loads while the flag is raised clears it, so later Checked
    /// events from user clicks rebuild the table. The cell gets DataGridCellStyle2 when its row is
    /// not the last row of its route, or is the grid's max row, and DataGridCellStyle4 otherwise.
    /// For example, with last-in-route 5 and max 9, row 3 gets Style2, row 5 gets Style4, and row 9
    /// with last-in-route 9 gets Style2.
    /// </summary>
    private void CheckboxDataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        CheckBox cb = sender as CheckBox;

        if (sender is CheckBox && isCheckboxShownMCSetProgrammatically)
        {
            isCheckboxShownMCSetProgrammatically = false;
        }

        DataGridCell dataGridCell = cb.FindAncestor<DataGridCell>();

        // The cell's item comes from DataRowViewConverter. If the result is not a
        // DataItemRouteSelection, the cell keeps its current style.
        DataItemRouteSelection dataItemRouteSelection =
            (new DataRowViewConverter()).Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as
                DataItemRouteSelection;

        if (dataItemRouteSelection == null)
        {

        }
        else if (dataItemRouteSelection.RouteItemRowNumber != dataItemRouteSelection.RouteItemLastRowInRouteNumber
                 || dataItemRouteSelection.RouteItemRowNumber == dataItemRouteSelection.RouteItemMaxRowNumber)
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
        }
        else
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
        }
    }

    /// <summary>
    /// Applies the same Style2/Style4 rule as the checkbox cells to a name-label cell reached from
    /// its ComboBox. A missing resource sets the style to null.
    /// </summary>
    private void ComboboxDataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        DataGridCell dataGridCell = (sender as ComboBox).FindAncestor<DataGridCell>();

        DataItemRouteNameLabel dataItemRouteNameLabel =
            (new DataRowViewConverter()).Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as
                DataItemRouteNameLabel;

        if (dataItemRouteNameLabel == null)
        {
        }
        else if (dataItemRouteNameLabel.RouteItemRowNumber != dataItemRouteNameLabel.RouteItemLastRowInRouteNumber
            || dataItemRouteNameLabel.RouteItemRowNumber == dataItemRouteNameLabel.RouteItemMaxRowNumber)
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
        }
        else
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
        }
    }

    /// <summary>
    /// Applies the same Style2/Style4 rule to a name-label cell reached from a TextBox.
    /// </summary>
    private void TextBlockDataGrid_Loaded3(object sender, RoutedEventArgs e)
    {
        DataGridCell dataGridCell = (sender as TextBox).FindAncestor<DataGridCell>();

        DataItemRouteNameLabel dataItemRouteNameLabel =
            (new DataRowViewConverter()).Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as
                DataItemRouteNameLabel;

        if (dataItemRouteNameLabel == null)
        {
        }
        else if (dataItemRouteNameLabel.RouteItemRowNumber != dataItemRouteNameLabel.RouteItemLastRowInRouteNumber
                 || dataItemRouteNameLabel.RouteItemRowNumber == dataItemRouteNameLabel.RouteItemMaxRowNumber)
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
        }
        else
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
        }
    }

    /// <summary>
    /// Applies the same Style2/Style4 rule to a Route ID or MC label cell reached from a TextBox.
    /// </summary>
    private void TextBlockDataGrid_Loaded2(object sender, RoutedEventArgs e)
    {
        var dataGridCell = (sender as TextBox).FindAncestor<DataGridCell>();

        var dataItemRouteIDMCLabel = (new DataRowViewConverter()).Convert(dataGridCell, typeof(object), null,
            CultureInfo.CurrentCulture) as DataItemRouteIDMCLabel;

        if (dataItemRouteIDMCLabel == null)
        {
        }
        else if (dataItemRouteIDMCLabel.RouteItemRowNumber != dataItemRouteIDMCLabel.RouteItemLastRowInRouteNumber
                 || dataItemRouteIDMCLabel.RouteItemRowNumber == dataItemRouteIDMCLabel.RouteItemMaxRowNumber)
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
        }
        else
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
        }
    }

    /// <summary>
    /// This handler uses a different rule. The cell gets Style2 only when its row is both the last
    /// row of its route and the max row. For example, row 9 with last-in-route 9 and max 9 gets
    /// Style2, while row 5 with last-in-route 5 and max 9 gets Style4.
    /// </summary>
    private void TextBlockDataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        DataGridCell dataGridCell = (sender as TextBox).FindAncestor<DataGridCell>();
        DataItemRouteIDMCLabel dataItemRouteIDMCLabel =
            (new DataRowViewConverter()).Convert(dataGridCell, typeof(object), null, CultureInfo.CurrentCulture) as
                DataItemRouteIDMCLabel;

        if (dataItemRouteIDMCLabel == null)
        {
        }
        else
        {
            // A label whose text is exactly "Total" is disabled through the property, so the
            // change event reaches any bound template. The style is still chosen afterward.
            if (dataItemRouteIDMCLabel.Content == "Total")
                dataItemRouteIDMCLabel.IsEnabled = false;

            if (dataItemRouteIDMCLabel.RouteItemRowNumber == dataItemRouteIDMCLabel.RouteItemLastRowInRouteNumber
                && dataItemRouteIDMCLabel.RouteItemRowNumber == dataItemRouteIDMCLabel.RouteItemMaxRowNumber)
            {
                dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
            }
            else
            {
                dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
            }
        }
    }

    /// <summary>
    /// Every numeric box ends up disabled, whatever its value. The style uses the same
    /// both-conditions rule as TextBlockDataGrid_Loaded, so Style2 goes only to a row that is both
    /// last in its route and the max row.
    /// </summary>
    private void validNumericBoxDataGrid_Loaded(object sender, RoutedEventArgs e)
    {
        var validatedNumericBox = sender as ValidatedNumericBox;

        DataGridCell dataGridCell = validatedNumericBox.FindAncestor<DataGridCell>();

        // A box whose displayed text is exactly "-1" is hidden, and its cell gets the disabled
        // background brush. This background is set directly and is separate from the style chosen
        // below.
        if (validatedNumericBox.Text == "-1")
        {
            validatedNumericBox.Visibility = Visibility.Hidden;
            dataGridCell.Background = TryFindResource("DialogDataCellDisabledBackgroundColourBrush") as SolidColorBrush;
        }

        validatedNumericBox.IsEnabled = false;

        DataItemRouteMC dataItemRouteMC = (new DataRowViewConverter()).Convert(dataGridCell, typeof(object),
            null, CultureInfo.CurrentCulture) as DataItemRouteMC;

        if (dataItemRouteMC == null)
        {
        }
        else if (dataItemRouteMC.RouteItemRowNumber == dataItemRouteMC.RouteItemLastRowInRouteNumber
                 && dataItemRouteMC.RouteItemRowNumber == dataItemRouteMC.RouteItemMaxRowNumber)
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle2") as Style;
        }
        else
        {
            dataGridCell.Style = TryFindResource("DataGridCellStyle4") as Style;
        }
    }

    private void showErrorMessage(string msg)
    {
        System.Windows.MessageBox.Show(msg, "Assign Fixed Route Bin Error", MessageBoxButton.OK, MessageBoxImage.Warning);
    }

    /// <summary>
    /// Returns true only when the user presses OK; Cancel or closing the box gives false. If the
    /// caption resource is missing, the caption is null.
    /// </summary>
    private bool showWarningMessage(string msg)
    {
        var result = System.Windows.MessageBox.Show(msg, TryFindResource("msgboxtextAssignFixedRouteWarningCaption") as string, MessageBoxButton.OKCancel, MessageBoxImage.Warning);

        if (result == MessageBoxResult.OK) return true;

        return false;
    }

    /// <summary>
    /// Both boxes are refreshed together whenever the peak-flow box's visibility changes. The null
    /// check covers the case where either named box is not yet created.
    /// </summary>
    private void txtbox_PeakFlowFactor_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (txtbox_PeakFlowFactor != null && txtbox_UnitTimeForVolumes != null)
        {
            txtbox_PeakFlowFactor.RefreshValueText();
            txtbox_UnitTimeForVolumes.RefreshValueText();
        }
    }

    /// <summary>
    /// Closing a dropdown wired to this handler rebuilds the whole table.
    /// </summary>
    private void ComboBox_DropDownClosed(object sender, EventArgs e)
    {
        UpdateFixedPathTable();
    }

    private void CheckBox2_Checked(object sender, RoutedEventArgs e)
    {

        // A rebuild happens only when the flag is clear and the event came from a CheckBox.
        // Checked events raised by code during a rebuild or a bulk toggle are ignored.
        if (!isCheckboxShownMCSetProgrammatically)
        {
            if (e.OriginalSource is CheckBox cb)
            {
                UpdateFixedPathTable();
            }
        }
    }

    /// <summary>
    /// Once the grid has loaded, the flag is cleared so that later user clicks on checkboxes
    /// rebuild the table.
    /// </summary>
    private void dataGridFixedRoutes_Loaded(object sender, RoutedEventArgs e)
    {
        isCheckboxShownMCSetProgrammatically = false;
    }

    /// <summary>
    /// Toggles a whole column from its header. For "Show MCs", the flag is raised around the bulk
    /// change, so per-row checkbox updates do not each start a rebuild. A single rebuild then runs
    /// after the flag is cleared. Clicks before the first build, or on other headers, do nothing.
    /// </summary>
    private void DataGridColumnHeader_Click(object sender, RoutedEventArgs e)
    {
        var dataGridColumnHeader = e.OriginalSource as DataGridColumnHeader;

        if (dataGridDataView == null || dataGridColumnHeader == null)
        {
        }
        else if ((string)dataGridColumnHeader.Content == "Apply")
        {
            SelectOrDeselectAllRows(dataGridDataView);
        }
        else if ((string)dataGridColumnHeader.Content == "Show MCs")
        {
            isCheckboxShownMCSetProgrammatically = true;
            DisplayOrHideAllMCs(dataGridDataView);
            isCheckboxShownMCSetProgrammatically = false;

            UpdateFixedPathTable();
        }
    }
    /// <summary>
    /// Counts enabled selections in column 0 and how many of them are applied. If all enabled ones
    /// are applied, all are cleared; otherwise all are set. For example, 2 of 4 applied sets all 4,
    /// and 4 of 4 clears all 4. With no enabled rows, 0 equals 0, so the second pass changes
    /// nothing. Disabled rows keep their state.
    /// </summary>
    private void SelectOrDeselectAllRows(DataView dataView)
    {
        int numColumns = dataView.Count;
        DataRowCollection dataRowCollection = dataView.Table.Rows;
        int routeCount = dataRowCollection.Count;
        int enabledRouteCount = 0;
        int appliedRouteCount = 0;
        for (int routeIndex = 0; routeIndex < routeCount; routeIndex++)
        {
            object[] rowItemArray = dataRowCollection[routeIndex].ItemArray;

            // Rows with no cells, or whose first cell is not a DataItemRouteSelection, are skipped
            // in both passes.
            if (rowItemArray.Length == 0)
                continue;

            DataItemRouteSelection dataItemRouteSelection = rowItemArray[0] as DataItemRouteSelection;

            if (dataItemRouteSelection != null && dataItemRouteSelection.IsEnabled)
            {
                enabledRouteCount++;

                if (dataItemRouteSelection.IsApplied)
                    appliedRouteCount++;
            }
        }

        bool isTrue = appliedRouteCount != enabledRouteCount;

        for (int routeIndex = 0; routeIndex < routeCount; routeIndex++)
        {
            object[] rowItemArray = dataRowCollection[routeIndex].ItemArray;

            if (rowItemArray.Length == 0)
                continue;

            DataItemRouteSelection dataItemRouteSelection = rowItemArray[0] as DataItemRouteSelection;

            if (dataItemRouteSelection != null && dataItemRouteSelection.IsEnabled)
                dataItemRouteSelection.IsApplied = isTrue;
        }
    }

    /// <summary>
    /// Same toggle as SelectOrDeselectAllRows, but on IsMCsShown in column 1. If every enabled row
    /// already shows MCs, all are hidden; otherwise all are shown. Rows with fewer than two cells
    /// are skipped.
    /// </summary>
    private void DisplayOrHideAllMCs(DataView dataView)
    {
        int numColumns = dataView.Count;
        DataRowCollection dataRowCollection = dataView.Table.Rows;
        int routeCount = dataRowCollection.Count;
        int enabledRouteCount = 0;
        int shownRouteCount = 0;
        for (int routeIndex = 0; routeIndex < routeCount; routeIndex++)
        {
            object[] rowItemArray = dataRowCollection[routeIndex].ItemArray;

            if (rowItemArray.Length < 2)
                continue;

            DataItemRouteSelection dataItemRouteSelection = rowItemArray[1] as DataItemRouteSelection;

            if (dataItemRouteSelection != null && dataItemRouteSelection.IsEnabled)
            {
                enabledRouteCount++;

                if (dataItemRouteSelection.IsMCsShown)
                    shownRouteCount++;
            }
        }

        bool isTrue = shownRouteCount != enabledRouteCount;

        for (int routeIndex = 0; routeIndex < routeCount; routeIndex++)
        {
            object[] rowItemArray = dataRowCollection[routeIndex].ItemArray;

            if (rowItemArray.Length < 2)
                continue;

            DataItemRouteSelection dataItemRouteSelection = rowItemArray[1] as DataItemRouteSelection;

            if (dataItemRouteSelection != null && dataItemRouteSelection.IsEnabled)
                dataItemRouteSelection.IsMCsShown = isTrue;
        }
    }

    private void comboboxFixedPathsVolumeBins_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        
    }

    private void comboboxFixedPathsDatasets_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        
    }

    /// <summary>
    /// The text is refreshed while the box is briefly enabled, and the box always ends up disabled,
    /// whatever its state before.
    /// </summary>
    private void txtbox_PeakFlowFactor_Loaded(object sender, RoutedEventArgs e)
    {
        if (txtbox_PeakFlowFactor != null)
        {
            txtbox_PeakFlowFactor.IsEnabled = true;
            txtbox_PeakFlowFactor.RefreshValueText();
            txtbox_PeakFlowFactor.IsEnabled = false;
        }
    }

    /// <summary>
    /// Uses the same enable, refresh, disable order as the peak-flow box, leaving the unit-time box
    /// disabled.
    /// </summary>
    private void txtbox_UnitTime_Loaded(object sender, RoutedEventArgs e)
    {
        if (txtbox_UnitTimeForVolumes != null)
        {
            txtbox_UnitTimeForVolumes.IsEnabled = true;
            txtbox_UnitTimeForVolumes.RefreshValueText();
            txtbox_UnitTimeForVolumes.IsEnabled = false;
        }
    }
}
