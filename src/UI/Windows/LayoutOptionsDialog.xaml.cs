/*
 * Lets the user edit layout options in a modal dialog and undo those edits later. On load it saves
 * the current user settings to a temporary XML file. Binding source updates mark the dialog as
 * edited. Apply commits the edits and takes a fresh snapshot. OK or Cancel close the dialog, and
 * the Closed handler then either commits the edits or restores the snapshot before deleting the
 * file. The reset buttons copy values from defaults imported from a CSV file into the live options
 * and mark the dialog edited.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit;
using AlroVex.SI.UI.Classes;
using AlroVex.SI.UI.Controls;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Windows
{
    /// <summary>
    /// Interaction logic for LayoutOptionsDialog.xaml
    /// </summary>
    public partial class LayoutOptionsDialog : GeneralPurposeModelDialog
    {

        // Fields...

        private string _tempXMLFilePath;

        /// <summary>
        /// Registered as a dependency property so that the Apply command's CanExecute and any XAML
        /// bindings can observe it; its default is false.
        /// </summary>
        public static readonly DependencyProperty DialogEditedProperty = DependencyProperty.Register("DialogEdited", typeof(bool), typeof(LayoutOptionsDialog));

        /// <summary>
        /// Cache for the imported defaults; it is filled on the first read of DefaultUserOptions.
        /// </summary>
        private Option _DefaultUserOptions;


        // Constructor...

        public LayoutOptionsDialog()
        {
            InitializeComponent();

            // Each resource must be a Color array; every colour becomes a ColorItem labelled with
            // its ToString text, for example #FFFF0000 for opaque red.
            AvailableColours = new ObservableCollection<ColorItem>(((Color[])TryFindResource("ColorPickerThemeColours")).Select(c => new ColorItem(c, c.ToString())));
            StandardColours = new ObservableCollection<ColorItem>(((Color[])TryFindResource("ColourPickerStandardColours")).Select(c => new ColorItem(c, c.ToString())));
        }


        // Event handlers...

        private void dialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The snapshot is taken when the dialog loads, before any binding can change the
            // settings, so RejectChanges has a baseline to restore.
            _tempXMLFilePath = TempFilesManager.AllocateTransitoryTempFile();
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }


        private void dialog_Closed(object sender, System.EventArgs e)
        {
            // DialogResult is null when the window is closed without OK or Cancel, for example
            // from the title bar, and that case is treated as a cancel.
            if (DialogResult ?? false)
                AcceptChanges();
            else
                RejectChanges();

            // Deletion must come after RejectChanges, because RejectChanges may read this file.
            TempFilesManager.DeleteTransitoryTempFile(_tempXMLFilePath);
        }


        private void commandOk_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Setting DialogResult on a modal window closes it, which raises Closed, and the edits
            // are committed there.
            DialogResult = true;
        }


        private void commandCancel_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            DialogResult = false;
        }


        private void commandApply_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Commits the edits now and clears DialogEdited, which disables Apply again.
            AcceptChanges();

            // Overwrites the load-time snapshot, so a later Cancel reverts only to the last
            // applied state, not to the state when the dialog opened.
            UserSettingsManager.SaveDataToUserFile(_tempXMLFilePath);
        }


        private void commandApply_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            // Apply is enabled only while there are uncommitted edits.
            e.CanExecute = DialogEdited;
        }


        // Methods...

        /// <summary>
        /// Keep changes.
        /// </summary>
        private void AcceptChanges()
        {
            // Only an edited dialog flags the settings as modified and pushes the layout options;
            // the flag is cleared in either case.
            if (DialogEdited)
            {
                UserSettingsManager.UserSetting.IsModified = true;
                UserSettingsManager.UpdateLayoutOptions();
            }

            DialogEdited = false;
        }


        /// <summary>
        /// Discard changes: Restore UserSettings to values saved by dialog as a temporary XML file when it loaded.
        /// </summary>
        private void RejectChanges()
        {
            // Without edits the live settings already match the snapshot, so nothing is reloaded.
            if (DialogEdited)
                UserSettingsManager.LoadDataFromUserFile(_tempXMLFilePath);

            DialogEdited = false;
        }


        /// <summary>
        /// Set the Edited flag to true.
        /// </summary>
        private void dialog_SourceUpdated(object sender, DataTransferEventArgs e)
        {
            // SourceUpdated reaches this handler only from bindings that set
            // NotifyOnSourceUpdated; any such update counts as an edit.
            DialogEdited = true;
        }


        // Properties...

        public bool DialogEdited
        {
            get { return (bool)GetValue(DialogEditedProperty); }
            set { SetValue(DialogEditedProperty, value); }
        }


        /// <summary>
        /// Returns the live options object held by UserSettingsManager, so edits take effect
        /// immediately, and only the XML snapshot can undo them.
        /// </summary>
        public Option UserOptions
        {
            get { return UserSettingsManager.UserOptions; }
        }


        public Option DefaultUserOptions
        {
            get
            {
                // The import is repeated until it returns a non-null result; after that the cached
                // object is reused on every read.
                while (true)
                    if (_DefaultUserOptions == null)
                        _DefaultUserOptions = UserSettingsManager.ImportOptionDefaultsFromCsvFile();
                    else
                        break;

                return _DefaultUserOptions;
            }
        }


        public static DependencyProperty AvailableColoursProperty = DependencyProperty.Register("AvailableColours", typeof(ObservableCollection<ColorItem>), typeof(LayoutOptionsDialog));
        public ObservableCollection<ColorItem> AvailableColours
        {
            get { return (ObservableCollection<ColorItem>)GetValue(AvailableColoursProperty); }
            set { SetValue(AvailableColoursProperty, value); }
        }


        public static DependencyProperty StandardColoursProperty = DependencyProperty.Register("StandardColours", typeof(ObservableCollection<ColorItem>), typeof(LayoutOptionsDialog));
        public ObservableCollection<ColorItem> StandardColours
        {
            get { return (ObservableCollection<ColorItem>)GetValue(StandardColoursProperty); }
            set { SetValue(StandardColoursProperty, value); }
        }


        /// <summary>
        /// The default collection given in the metadata is created once at registration, so every
        /// instance that never sets UsedColours shares that same collection.
        /// </summary>
        public static DependencyProperty UsedColoursProperty = DependencyProperty.Register("UsedColours", typeof(ObservableCollection<ColorItem>), typeof(LayoutOptionsDialog), 
                                                                                           new PropertyMetadata(new ObservableCollection<ColorItem>()));
        public ObservableCollection<ColorItem> UsedColours
        {
            get { return (ObservableCollection<ColorItem>)GetValue(UsedColoursProperty); }
            set { SetValue(UsedColoursProperty, value); }
        }


        private void ColorPicker_SelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Nullable<Color>> e)
        {
        }


        private void ResetToDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            // Shows a confirmation dialog with one checkbox per group of options.
            var dialog = new ResetToDefaultsLayoutOptionsDialog
            {
                Owner = this,
                Message = "Reset Layout Options parameters to defaults",
            };

            dialog.ShowDialog();
            // Nothing is reset unless the confirmation returns true; after that, only the groups
            // whose checkboxes are ticked are copied from the defaults, and unticked groups keep
            // their current values.
            if (dialog.DialogResult == true)
            {
                if (dialog.checkboxResetShortLaneLengths.IsChecked == true)
                    UserOptions.Show_lane_lengths = DefaultUserOptions.Show_lane_lengths;
                if (dialog.checkboxResetRoadNames.IsChecked == true)
                    UserOptions.Show_road_names = DefaultUserOptions.Show_road_names;
                if (dialog.checkboxResetRoadNames.IsChecked == true)
                    UserOptions.Use_break_lines = DefaultUserOptions.Use_break_lines;
                if (dialog.checkboxResetRouteLayout.IsChecked == true)
                    UserOptions.Show_route_movements = DefaultUserOptions.Show_route_movements;

                // This one checkbox resets the island, zone fill and zone connector colours
                // together.
                if (dialog.checkboxResetIslandOther.IsChecked == true)
                {
                    UserOptions.Island_and_other_area_colour = DefaultUserOptions.Island_and_other_area_colour;
                    UserOptions.Zone_fill_colour = DefaultUserOptions.Zone_fill_colour;
                    UserOptions.Zone_connector_colour = DefaultUserOptions.Zone_connector_colour;
                }

                // Resets the line style, line colour, fill style, fill colour and zebra colour for
                // both pedestrian crossing kinds, signalised and sign.
                if (dialog.checkboxResetPedestrian.IsChecked == true)
                {
                    UserOptions.Pedestrian_signalised_line_style = DefaultUserOptions.Pedestrian_signalised_line_style;
                    UserOptions.Pedestrian_signalised_line_colour = DefaultUserOptions.Pedestrian_signalised_line_colour;
                    UserOptions.Pedestrian_signalised_fill_style = DefaultUserOptions.Pedestrian_signalised_fill_style;
                    UserOptions.Pedestrian_signalised_fill_colour = DefaultUserOptions.Pedestrian_signalised_fill_colour;
                    UserOptions.Pedestrian_signalised_zebra_colour = DefaultUserOptions.Pedestrian_signalised_zebra_colour;

                    UserOptions.Pedestrian_sign_line_style = DefaultUserOptions.Pedestrian_sign_line_style;
                    UserOptions.Pedestrian_sign_line_colour = DefaultUserOptions.Pedestrian_sign_line_colour;
                    UserOptions.Pedestrian_sign_fill_style = DefaultUserOptions.Pedestrian_sign_fill_style;
                    UserOptions.Pedestrian_sign_fill_colour = DefaultUserOptions.Pedestrian_sign_fill_colour;
                    UserOptions.Pedestrian_sign_zebra_colour = DefaultUserOptions.Pedestrian_sign_zebra_colour;
                }

                // Marking the dialog edited enables Apply and makes a later Cancel restore the
                // snapshot, which undoes this reset.
                DialogEdited = true;
            }
        }


        /// <summary>
        /// Resets the circulating lane and island settings straight away, with no confirmation
        /// dialog; Cancel can still undo it through the snapshot.
        /// </summary>
        private void ResetToDefaultsButtonRou_Click(object sender, RoutedEventArgs e)
        {
            UserOptions.Circulating_lane_arrows = DefaultUserOptions.Circulating_lane_arrows;
            UserOptions.Circulating_lane_lines = DefaultUserOptions.Circulating_lane_lines;
            UserOptions.Centre_island_colour = DefaultUserOptions.Centre_island_colour;
            UserOptions.Splitter_island_colour = DefaultUserOptions.Splitter_island_colour;
            UserOptions.Show_central_island_diameter = DefaultUserOptions.Show_central_island_diameter;

            DialogEdited = true;
        }
    }  
}  
