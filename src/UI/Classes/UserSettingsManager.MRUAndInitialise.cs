/*
 * Keeps the most-recently-used file list and sets up the shared settings context, and exposes that
 * context's option groups as static properties. Initialise must run first: it loads the embedded
 * CSV defaults, then the user settings file if one exists, and then builds the observable MRU list
 * from the context's stored entries. The MRU add and remove methods work on that observable list,
 * not on the context directly. Cleanup writes the settings back only when no other instance is
 * running, and CheckAbleToSave warns when another instance would block unsaved changes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using EVMEVIK;
using System.Windows;
using AlroVex.SI.UI.UserSettings;

namespace AlroVex.SI.UI.Classes
{
    public static partial class UserSettingsManager
    {
        /// <summary>
        /// Filters the sorted sequence lazily, keeping only entries that are visible and have a
        /// non-null Name.
        /// </summary>
        public static IEnumerable<Options_AssignODTripDisplay> SortedOptions_AssignODTripDisplay_visible => SortedOptions_AssignODTripDisplay.Where( d => { if (!d.Visible) return false; return d.Name != null;} );

        public static Options_VolumeDisplay Options_VolumeDisplay => _context.Options_VolumeDisplay;
        public static Options_TripMatrix Options_TripMatrix => _context.Options_TripMatrix;
        public static Options_AssignBinODVolumes Options_AssignBinODVolumes => _context.Options_AssignBinODVolumes;
        public static Options_DesireLinesDisplay Options_DesireLinesDisplay => _context.Options_DesireLinesDisplay;
        public static Options_GATripsDisplay Options_GATripsDisplay => _context.Options_GATripsDisplay;
        public static Options_AssignODDisplays Options_AssignODDisplays => _context.Options_AssignODDisplays;
        public static Options_ProjectSummary Options_ProjectSummary => _context.Options_ProjectSummary;
        public static Options_SignalTimingOutput Options_SignalTimingOutput => _context.Options_SignalTimingOutput;
        /// <summary>
        /// Unlike the other accessors, this one gives a clear error when the context is missing or
        /// when this option group is null.
        /// </summary>
        public static Options_Interface Options_Interface => _context == null ? throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before accessing Options_Interface.") : _context.Options_Interface ?? throw new InvalidOperationException("Options_Interface not initialised.");
        public static Options_RouteOutput Options_RouteOutput => _context.Options_RouteOutput;
        public static Options_Report Options_Report => _context.Options_Report;
        public static IEnumerable<Options_OutputGraph> SortedOptions_OutputGraphs => _context.Options_OutputGraphs.OrderBy(i => i.Position);
        public static IEnumerable<Options_OutputPDFNaming> Options_OutputPDFNaming => _context.Options_OutputPDFNaming;

        public static void AddFileToMRUList(string filename)
        {
            if (_context == null)
                throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before modifying MRUList.");

            // Materialised with ToArray so that removing items does not change the sequence being
            // enumerated, and so every duplicate of the filename goes.
            var delCandidate = _mrulist.Where(o => o.Filename == filename).ToArray();
            for (int i = 0; i < delCandidate.Length; i++)
            {
                var item = delCandidate[i];
                _mrulist.Remove(item);
            }

            // int.MaxValue makes the new entry sort last when positions are renumbered below.
            _mrulist.Add(new Mrulist { Filename = filename, Position = int.MaxValue });

            int c = _mrulist.Count();
            // Trims from the front until the count fits, for example a maximum of 10 and 11
            // entries removes one; a count at or below the maximum gives a negative bound and
            // nothing is removed.
            for (int i = 0; i < c - const_mru_list_max_length; i++)
            {
                _mrulist.RemoveAt(0);
            }

            int position = 0;
            // Renumbers in Position order from 0, so the newest entry gets the highest index.
            _mrulist.OrderBy(o => o.Position).ToList().ForEach(o => o.Position = position++);
        }
        public static void RemoveFileFromMRUList(string filename)
        {
            if (_context == null)
                throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before modifying MRUList.");

            // Removes only the first match; AddFileToMRUList keeps filenames unique, so one match
            // is enough.
            var itemToRemove = _mrulist.FirstOrDefault(o => o.Filename == filename);

            if (itemToRemove != null)
            {
                _mrulist.Remove(itemToRemove);
            }
        }
        
        public static void CheckAbleToSave()
        {
            if (_context == null)
                throw new InvalidOperationException("UserSettingsManager.Initialise() must be called before calling CheckAbleToSave.");

            // Only shows a warning and does not stop the save.
            if (SIApp.IsAnotherInstanceRunning() && _context.IsModified)
            {
                MessageBox.Show(Application.Current.TryFindResource("msgboxtextUserSettingsDBCannotSave") as string,
                    Application.Current.TryFindResource("msgboxtextWarningCaption") as string,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        public static void Cleanup(bool isAnotherInstanceRunning)
        {
            if (_context == null)
                return;

            if (!isAnotherInstanceRunning)
            {
                // Skipped when another instance is running so the two instances do not overwrite
                // each other's file.
                SaveDataToUserFile(null);
            }
        }

        public static void Initialise()
        {
            // Returning early on a repeat call keeps the event handlers below from being attached
            // twice.
            if (_context != null)
                return;
            try
            {
                // Defaults are imported before the user file is loaded so that saved values can
                // replace them.
                ImportDefaultsFromCsvFiles();
                if (HasExistingUserSettingFile())
                {
                    LoadDataFromUserFile(UserSettingFilePath);
                }
                InitiateModelSignature();
                InitialiseSuggestedCategories();
                InitialiseUserCategories();
                RemoveInvalidFilesFromMRUList();
                // Built after invalid entries are removed, and before the handler is attached, so
                // filling the list does not raise CollectionChanged.
                _mrulist = new ObservableCollection<Mrulist>(_context.Mrulists.OrderBy(o => o.Position));
                _mrulist.CollectionChanged += _mrulist_CollectionChanged;
                UserOptions.PropertyChanged += UserOptions_PropertyChanged;
                UpdateLayoutOptions();
            }
            catch (Exception)
            {
                throw;
            }
        }

        static Stream GetEmbeddedCsvFileStream(string filename)
        {
            // For example, "Option.csv" maps to the resource
            // "AlroVex.SI.UI.UserSettings.CsvFiles.Option.csv"; an unknown name gives a null
            // stream.
            return System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(string.Format("AlroVex.SI.UI.UserSettings.CsvFiles.{0}", filename));
        }

        internal static Option ImportOptionDefaultsFromCsvFile()
        {
            Option model = new Option();
            using (StreamReader sr = new StreamReader(GetEmbeddedCsvFileStream("Option.csv")))
            {
                AlroVex.Tools.CsvReader csvReader = new(sr);
                csvReader.ReadHeaderLine();
                // Only the header and the first record are read; any further rows are ignored.
                csvReader.ReadRecordLine().CopyToMIMEVIAData(model, null);
                // An empty signature is stored as null, so "no signature" has a single form.
                if (string.IsNullOrEmpty(model.Model_signature))
                {
                    model.Model_signature = null;
                }
            }
            return model;
        }
    }
}
