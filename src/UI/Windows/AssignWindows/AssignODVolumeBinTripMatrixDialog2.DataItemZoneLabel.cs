/*
 * Defines part of a WPF dialog: a nested bindable item for labels in a zone grid, the routed
 * commands the dialog exposes, and dependency properties for matrix sizing and the current
 * selection. Each zone label item carries its row and column position, the grid bounds, its text
 * and an enabled flag. Its text and enabled flag notify through a changing notice before the write
 * and a changed notice after it. The two selection properties hand every change on to handler
 * methods on the dialog instance, so reactions to picking a volume set or movement class live in
 * those handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Markup;
using System.ComponentModel;


using AlroVex.SI.Data;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Controls;

namespace AlroVex.SI.UI.Windows.AssignWindows
{
    public partial class AssignODVolumeBinTripMatrixDialog2 : MasterVolumeStoreBasedDialog
    {
    #region Members

        #region ZoneLabel2 class

        public partial class DataItemZoneLabel : INotifyPropertyChanging, INotifyPropertyChanged
        {
            private string content;
            /// <summary>
            /// Position of this label in the zone grid, with ZoneMaxRowNumber and
            /// ZoneMaxColumnNumber holding the grid bounds; these are plain fields, so unlike
            /// Content and IsEnabled, assigning them sends no notice.
            /// </summary>
            public int ZoneRowNumber;
            public int ZoneColumnNumber;
            public int ZoneMaxRowNumber;
            public int ZoneMaxColumnNumber;
            public bool isEnabled;

            private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

            public string Content
            {
                get { return this.content; }
                set
                {
                    // The changing notice goes out before the field is written and the changed
                    // notice after, and there is no equality check, so assigning the same text
                    // again still sends both.
                    this.SendPropertyChanging();
                    this.content = value;
                    this.SendPropertyChanged("content");
                }
            }

            /// <summary>
            /// Follows the same changing, write, changed order as Content and wraps the public
            /// isEnabled field; writing that field directly sends neither notice.
            /// </summary>
            public bool IsEnabled
            {
                get { return this.isEnabled; }
                set
                {
                    this.SendPropertyChanging();
                    this.isEnabled = value;
                    this.SendPropertyChanged("IsEnabled");
                }
            }
                
            /// <summary>
            /// Going through the setter rather than the field means content starts as an empty
            /// string instead of null, and both notices are sent once during construction.
            /// </summary>
            public DataItemZoneLabel()
            {
                this.Content = "";
            }

            // Property Change Events
            public event System.ComponentModel.PropertyChangingEventHandler PropertyChanging;

            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        }
        #endregion ZoneLabel2 class

        /// <summary>
        /// Routed commands owned by the dialog type, each pairing display text with a command name;
        /// no input gestures are given here, so executing one has no effect until a CommandBinding
        /// handles it.
        /// </summary>
        public static RoutedUICommand CopyToClipboardCommand = new RoutedUICommand("Copy To Clipboard", "CopyToClipboard", typeof(AssignODVolumeBinTripMatrixDialog2));
        public static RoutedUICommand SelectAllCellsCommand = new RoutedUICommand("Select All Cells", "SelectAllCells", typeof(AssignODVolumeBinTripMatrixDialog2));
        public static RoutedUICommand ClearSelectedCellsCommand = new RoutedUICommand("Set Selected Cells to Zero", "ClearSelectedCells", typeof(AssignODVolumeBinTripMatrixDialog2));
        public static RoutedUICommand CopySelectedCellsCommand = new RoutedUICommand("Copy Selected Cells", "CopySelectedCells", typeof(AssignODVolumeBinTripMatrixDialog2));
        public static RoutedUICommand PasteToMatrixCommand = new RoutedUICommand("Paste To Matrix", "PasteToMatrix", typeof(AssignODVolumeBinTripMatrixDialog2));
        public static RoutedUICommand QuickInputGrowthRatesCommand = new RoutedUICommand("Quick Input", "QuickInput", typeof(AssignODVolumeBinTripMatrixDialog2));
        public static RoutedUICommand EditVolumeSetCommand = new RoutedUICommand("Edit Volume Set", "EditVolumeSet", typeof(AssignODVolumeBinTripMatrixDialog2));

        /// <summary>
        /// The height, width and size of the main square matrix are dependency properties, so
        /// anything bound to them follows when they change.
        /// </summary>
        public static readonly DependencyProperty MatrixHeightProperty = DependencyProperty.Register("MatrixHeight", typeof(double), typeof(AssignODVolumeBinTripMatrixDialog2), new UIPropertyMetadata(null));
        public static readonly DependencyProperty MatrixWidthProperty = DependencyProperty.Register("MatrixWidth", typeof(double), typeof(AssignODVolumeBinTripMatrixDialog2), new UIPropertyMetadata(null));
        public static readonly DependencyProperty SquareMatrixSizeProperty = DependencyProperty.Register("SquareMatrixSize", typeof(int), typeof(AssignODVolumeBinTripMatrixDialog2), new UIPropertyMetadata(null));

        /// <summary>
        /// The same three sizing values again, kept separately for the column matrix so it can be
        /// sized apart from the square one.
        /// </summary>
        public static readonly DependencyProperty ColumnMatrixHeightProperty = DependencyProperty.Register("ColumnMatrixHeight", typeof(double), typeof(AssignODVolumeBinTripMatrixDialog2), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ColumnMatrixWidthProperty = DependencyProperty.Register("ColumnMatrixWidth", typeof(double), typeof(AssignODVolumeBinTripMatrixDialog2), new UIPropertyMetadata(null));
        public static readonly DependencyProperty ColumnMatrixSizeProperty = DependencyProperty.Register("ColumnMatrixSize", typeof(int), typeof(AssignODVolumeBinTripMatrixDialog2), new UIPropertyMetadata(null));

        // Selected OD volume
        public static readonly DependencyProperty SelectedODVolumeProperty = DependencyProperty.Register
        (
            "SelectedODVolume", typeof(AssignVolumeSet), typeof(AssignODVolumeBinTripMatrixDialog2), new PropertyMetadata((s, e) =>
        {
            ((AssignODVolumeBinTripMatrixDialog2)s).SelectedODVolumeChanged(e);
        }));
        
        // Selected movement class
        public static readonly DependencyProperty SelectedMovementClassProperty = DependencyProperty.Register
        (
            "SelectedMovementClass", typeof(AssignVolumeMC), typeof(AssignODVolumeBinTripMatrixDialog2), new PropertyMetadata((s, e) =>
        {
            ((AssignODVolumeBinTripMatrixDialog2)s).SelectedMovementClassChanged(e);
        }));
        #endregion // Members
    }
}
