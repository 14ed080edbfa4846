/*
 * Sets up and publishes the user-settings data around the settings context. It seeds categories
 * from an embedded CSV only when the context has none, and builds the list of suggested category
 * names from application resources. UpdateLayoutOptions copies the stored user options into the
 * shared LayoutOptions instance on the UI thread and then raises LayoutOptionsChanged. The Notify
 * methods forward to event raisers so callers can announce changes. The settings folder is read
 * from a machine registry value, and the default folder under common application data is used when
 * that value cannot be read.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Windows;
using System.Windows.Media;
using AlroVex.SI.Graphics.Layout.Site;
using AlroVex.SI.UI.UserSettings;
using AlroVex.Tools;
using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        /// <summary>
        /// Seeds categories only on first use: any existing category makes this a no-op, so rows
        /// edited later are never overwritten by the CSV.
        /// </summary>
        static void InitialiseUserCategories()
        {
            //Set-up predefined category data when there is none yet
            if (_context.Categories.Any())
                return;

            // The using block disposes the reader even if a record fails to copy, and that
            // exception then propagates to the caller.
            using (var reader = new StreamReader(GetEmbeddedCsvFileStream("Category.csv")))
            {
                var csv = new CsvReader(reader);
                // The header row is consumed first so that it is not turned into a Category.
                csv.ReadHeaderLine();

                // Read-ahead loop: it ends when ReadRecordLine returns null, so a file with only a
                // header adds nothing.
                var record = csv.ReadRecordLine();
                while (record != null)
                {
                    var category = new Category();
                    record.CopyToMIMEVIAData(category, null);
                    // Rows are only added to the context here and nothing is saved in this method.
                    _context.Categories.Add(category);
                    record = csv.ReadRecordLine();
                }
            }
        }

        /// <summary>
        /// Replaces the field with a new collection on each call, so anything still holding the
        /// earlier instance keeps the old list.
        /// </summary>
        static void InitialiseSuggestedCategories()
        {
            _SuggestedCategories = new ObservableCollection<string>();
            // TryFindResource returns null for a missing key and the as-cast yields null for a
            // non-string, so a missing resource adds a null entry rather than failing; the entries
            // keep the order in which they are added.
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryAMPeak") as string);
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryPMPeak") as string);
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryBusHours") as string);

            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryMedOff") as string);
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryLowOff") as string);
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryExisting") as string);

            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryProposed1") as string);
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryProposed2") as string);

            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryBase") as string);

            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryFuture1") as string);
            _SuggestedCategories.Add(Application.Current.TryFindResource("stringCategoryFuture2") as string);
        }

        /// <summary>
        /// Does nothing when there is no running Application or no settings context, so calling it
        /// before start-up is harmless.
        /// </summary>
        public static void UpdateLayoutOptions()
        {
            if (Application.Current != null && _context != null)
            {
                // Dispatcher.Invoke is synchronous: the caller waits until the UI thread has
                // copied every value and raised the event.
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    // Each stored colour is an integer that this converter turns into a Color for
                    // the layout.
                    var c = new IntToColorConverter();
                    var opt = UserOptions;

                    // All layout drawing reads this one shared instance, so every value is written
                    // to it before the event below is raised.
                    var layOpt = LayoutOptions.Instance;
                    // An integer cast to an enum is not range-checked, so an unknown stored number
                    // passes through as an undefined enum value.
                    layOpt.CirculatingLaneLines = (enumSICirculatingLaneStyle)opt.Circulating_lane_lines;
                    layOpt.CirculatingLaneArrows = (enumSICirculatingArrowStyle)opt.Circulating_lane_arrows;
                    layOpt.IslandAndOtherColour = (Color)c.Convert(opt.Island_and_other_area_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);
                    layOpt.ZoneFillColour = (Color)c.Convert(opt.Zone_fill_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);
                    layOpt.ZoneConnectorColour = (Color)c.Convert(opt.Zone_connector_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);
                    layOpt.CentreIslandColour = (Color)c.Convert(opt.Centre_island_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);
                    layOpt.SplitterIslandColour = (Color)c.Convert(opt.Splitter_island_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);
                    layOpt.PedestrianSignalisedLineStyle = (enumSIPedestrianCrossingLineStyle)opt.Pedestrian_signalised_line_style;
                    layOpt.PedestrianSignalisedLineColour = (Color)c.Convert(opt.Pedestrian_signalised_line_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);

                    layOpt.PedestrianSignalisedFillStyle = (enumSIPedestrianCrossingFillStyle)opt.Pedestrian_signalised_fill_style;
                    layOpt.PedestrianSignalisedFillColour = (Color)c.Convert(opt.Pedestrian_signalised_fill_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);

                    layOpt.PedestrianSignalisedZebraColour = (Color)c.Convert(opt.Pedestrian_signalised_zebra_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);
                    layOpt.PedestrianSignLineStyle = (enumSIPedestrianCrossingLineStyle)opt.Pedestrian_sign_line_style;
                    layOpt.PedestrianSignLineColour = (Color)c.Convert(opt.Pedestrian_sign_line_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);

                    layOpt.PedestrianSignFillStyle = (enumSIPedestrianCrossingFillStyle)opt.Pedestrian_sign_fill_style;
                    layOpt.PedestrianSignFillColour = (Color)c.Convert(opt.Pedestrian_sign_fill_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);

                    layOpt.PedestrianSignZebraColour = (Color)c.Convert(opt.Pedestrian_sign_zebra_colour, typeof(Color), null, System.Globalization.CultureInfo.CurrentCulture);

                    layOpt.Show_central_island_diameter = opt.Show_central_island_diameter;
                    layOpt.Show_lane_lengths = opt.Show_lane_lengths;
                    layOpt.Show_road_names = opt.Show_road_names;
                    layOpt.Show_site_id = opt.Show_site_id;
                    layOpt.Show_north_arrow = opt.Show_north_arrow;
                    layOpt.Use_break_lines = opt.Use_break_lines;
                    layOpt.Draw_elliptical_rou_as_circular = opt.Draw_elliptical_rou_as_circular;

                    // Copying the delegate to a local keeps a subscriber that unsubscribes between
                    // the check and the call from causing a null invocation.
                    var handler = LayoutOptionsChanged;
                    // The sender is the layout options instance and not this static class.
                    if (handler != null)
                        handler(LayoutOptions.Instance, EventArgs.Empty);
                }));
            }
        }

        /// <summary>
        /// Each Notify method raises one change event with empty arguments, so subscribers must
        /// re-read the settings themselves.
        /// </summary>
        public static void NotifyDetailedTableOptionsChanged()
        {
            OnDetailedTableOptionsChanged(EventArgs.Empty);
        }

        public static void NotifyOptionsOutputReportsChanged()
        {
            On_Options_Output_Reports_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsMovementDisplaysChanged()
        {
            On_Options_Movement_Displays_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsLaneDisplaysChanged()
        {
            On_Options_Lane_Displays_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsApproachDisplaysChanged()
        {
            On_Options_Approach_Displays_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsGraphDisplaysChanged()
        {
            On_Options_Graph_Displays_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsVariableRunsChanged()
        {
            On_Options_Variable_Runs_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsAssignPerformanceODsChanged()
        {
            On_Options_Assign_Performance_ODs_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsAssignODTripDisplaysChanged()
        {
            On_Options_Assign_OD_Trip_Displays_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsVolumeDisplaysChanged()
        {
            On_Options_Volume_Displays_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsDesireLinesDisplaysChanged()
        {
            On_Options_Desire_Lines_Display_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsGATripsDisplayChanged()
        {
            On_Options_GA_Trips_Display_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsSignalTimingOutputChanged()
        {
            On_Options_Signal_Timing_Output_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsPedestrianPersonOutputChanged()
        {
            On_Options_Pedestrian_Person_Output_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsHighlightSpecialResultsChanged()
        {
            On_Options_Highlight_Special_Results_Changed(EventArgs.Empty);
        }

        /// <summary>
        /// This method and the next two raise the same leg-order event, so subscribers cannot tell
        /// which of the three settings changed.
        /// </summary>
        public static void NotifyOptionsPairLegsTogetherChanged()
        {
            On_Options_LegOrder_Settings_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsStartingLegInReportsChanged()
        {
            On_Options_LegOrder_Settings_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsLegOrderInReportsChanged()
        {
            On_Options_LegOrder_Settings_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsRouteOutputChanged()
        {
            On_Options_Route_Output_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsIntersectionLayoutChanged()
        {
            On_Options_Intersection_Layout_Changed(EventArgs.Empty);
        }

        public static void NotifyStandardReportSettingsChanged()
        {
            On_StandardReportSettings_Changed(EventArgs.Empty);
        }

        public static void NotifyStandardReportFragmentSettingsChanged()
        {
            On_StandardReportFragmentSettings_Changed(EventArgs.Empty);
        }

        public static void NotifyOptions_StandardReportMCsChanged()
        {
            On_Options_StandardReportMCs_Changed(EventArgs.Empty);
        }

        public static void NotifyOptionsAssignRouteChanged()
        {
            On_Options_AssignDisplayRouteOptions_Changed(EventArgs.Empty);
        }

        #region User-defined properties


        /// <summary>
        /// Resolved lazily and cached, so the registry is read and any warning is shown at most
        /// once per successful resolution.
        /// </summary>
        static string UserSettingFolderPath
        {
            get
            {
                if (string.IsNullOrEmpty(_userSettingFolderPath))
                {
                    // Open the MIMEVIA Intersection registry key
                    using (RegistryKey key = Registry.LocalMachine.OpenSubKey(AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringRegKeySI")))
                    {
                        // A missing key is created so that later lookups find it.
                        if (key == null)
                        {
                            try
                            {
                                // Create the MIMEVIA Intersection registry key as a subkey of HKLM
                                Registry.LocalMachine.CreateSubKey(AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringRegKeySI"));
                                // Re-enters this getter: the new key has no folder value yet, so
                                // that pass falls to the warning and the default folder.
                                return UserSettingFolderPath;
                            }
                            // A user who may not write the machine's keys gets the default folder below.
                            catch (Exception) { }
                        }

                        // Reached with a null key when creating it failed; key?.GetValue then
                        // yields null and the default-folder path is taken.
                        try
                        {
                            // A value that is not a string makes this cast throw, which the
                            // handler below treats like a missing value.
                            _userSettingFolderPath = (string)key?.GetValue(AlroVex.SI.Resources.SIResourceManager.GetStringResource("stringRegKeySIResourceDatabaseFolder"));
                            // An empty value is treated the same as a missing one.
                            if (string.IsNullOrEmpty(_userSettingFolderPath)) throw new Exception("Database folder path is null or empty.");
                        }
                        catch (Exception e)
                        {
                            // The {0} placeholder is a newline used twice, which puts a blank line
                            // before the error text.
                            MessageBox.Show(string.Format("User Settings Database folder is not set. The default folder will be used.{0}{0}Error Message:{0}{1}", Environment.NewLine, e.Message), "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);

                            // Use the default local settings directory
                            _userSettingFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), FILE_SUBFOLDER);
                            // The settings file is written there at exit.
                            Directory.CreateDirectory(_userSettingFolderPath);
                        }
                    }
                }
                // Returns the registry folder when it is set and otherwise the default folder.
                return _userSettingFolderPath;
            }
        }

        /// <summary>
        /// Cached after the first call, so a folder change after that is not seen by this path.
        /// </summary>
        static string UserSettingFilePath
        {
            get
            {
                if (string.IsNullOrEmpty(_userSettingFilePath))
                {
                    // Reading the folder path here can show the warning and create the default
                    // folder as a side effect.
                    _userSettingFilePath = Path.Combine(UserSettingFolderPath, CONST_USERSETTINGDB_FILENAME);
                }
                return _userSettingFilePath;
            }
        }
        /// <summary>
        /// Reports whether a saved settings file exists, turning any failure to resolve the path
        /// into false.
        /// </summary>
        private static bool HasExistingUserSettingFile()
        {
            try
            {
                // File.Exists returns false instead of throwing for a bad path, so exceptions here
                // come from resolving the folder, such as registry access being denied.
                return File.Exists(UserSettingFilePath);
            }
            catch (Exception)
            {
                //Missing Registry Key of Application Setting Path Value
                return false;
            }
        }

#endregion
    }
}
