/*
 * Loads, migrates, creates and saves the user's report templates as one shared container held by a
 * lazily created single instance. At start-up, Initialise reads the JSON templates file if it
 * exists. Failing that, it reads the older DataContractSerializer file and rewrites it as JSON, or
 * else it builds a default site, network and route template and saves them. Both file paths hang
 * off a folder looked up once in the machine registry, with a common application-data folder as
 * the fallback. Cleanup writes the container back at exit, and the DataContainer setter raises
 * change events so bound views can follow a swap.
 */
using AlroVex.SI.Resources;
using AlroVex.SI.UI.Data;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Windows;

namespace AlroVex.SI.UI.Classes
{
    public partial class UserReportTemplateManager : INotifyPropertyChanging, INotifyPropertyChanged
    {
        /// <summary>
        /// Stamped with the version string on the default container and again on every save by
        /// SaveDataToFile.
        /// </summary>
        public static readonly string MIN_VIABLE_VERSION_STRING = "11.0.0.1";

        public static readonly string USER_REPORT_VERSION_STRING = "11.0.0.1";

        /// <summary>
        /// Relative folder combined with the common application-data folder when the registry gives
        /// no usable folder.
        /// </summary>
        private static readonly string USERREPORTTEMPLATES_SUBFOLDER = @"MIMEVIA SOLUTIONS\SI\11"; 
        private static readonly string CONST_USERREPORTTEMPLATES_FILENAME = "UserReportTemplates.siux";
        private static readonly string CONST_USERREPORTTEMPLATES9_FILENAME = "UserReportTemplates.siu9";

        /// <summary>
        /// One shared args object with an empty property name, reused for every PropertyChanging
        /// raised by this class.
        /// </summary>
        private static System.ComponentModel.PropertyChangingEventArgs emptyChangingEventArgs = new System.ComponentModel.PropertyChangingEventArgs(String.Empty);

        private static UserReportTemplateManager _instance = null;

        public static UserReportTemplateManager Instance
        {
            get
            {
                // The instance is created on first read and reused after that, with no locking
                // around the check.
                return _instance ?? (_instance = new UserReportTemplateManager());
            }
        }

        /// <summary>
        /// Order matters: the JSON file wins, and the older file is read only when no JSON file
        /// exists. Any failure is shown in a message box and swallowed, so DataContainer can stay
        /// null after this returns.
        /// </summary>
        public static void Initialise()
        {
            try
            {
                if (HasExistingUserReportTemplateFile())
                    ReadInstanceDataFromFile();
                else if (HasExistingUserReportTemplate9File())
                {
                    // The older file is read with the DataContractSerializer and saved at once to
                    // the JSON path, so the next start takes the first branch; the older file is
                    // left in place.
                    ReadInstanceDataFromFile(UserReportTemplate9FilePath);
                    SaveInstanceDataToFile();                    
                }
                else
                    CreateDefaultDataContainer();
            }
            catch (Exception ex)
            {
                MessageBox.Show
                    (
                        string.Format((Application.Current.TryFindResource("msgboxtextUserReportTemplateDataFile_error_in_initialising") as string), ex.Message),
                        (Application.Current.TryFindResource("msgboxtextErrorCaption") as string),
                        MessageBoxButton.OK,
                        MessageBoxImage.Error
                    );
            }
        }

        /// <summary>
        /// Nothing is written when no instance was ever created or another instance is running, so
        /// the file on disk stays as it is.
        /// </summary>
        public static void Cleanup(bool isAnotherInstanceRunning)
        {
            if (_instance == null) return;
            if (isAnotherInstanceRunning) return;
            SaveInstanceDataToFile();
        }

        private static string _userReportTemplateFolderPath = null;

        private static string UserReportTemplateFolderPath
        {
            get
            {
                // The resolved folder is cached, so the registry lookup and any warning happen at
                // most once per process unless the cache stays empty.
                if (String.IsNullOrEmpty(_userReportTemplateFolderPath))
                {
                    using (Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(SIResourceManager.GetStringResource("stringRegKeySI")))
                    {
                        if (key == null)
                        {
                            try
                            {
                                Microsoft.Win32.Registry.LocalMachine.CreateSubKey(SIResourceManager.GetStringResource("stringRegKeySI"));
                                // The getter calls itself after creating the key. A freshly
                                // created key holds no folder value, so that second pass normally
                                // ends in the default folder with the warning.
                                return UserReportTemplateFolderPath;
                            }
                            // A user who may not write the machine's keys gets the default folder below.
                            catch (Exception) { }
                        }
                        // The folder named under the key, else the default folder.
                        {
                            try
                            {
                                // The key is still null here when creating it failed; the
                                // null-conditional call then yields null and the empty check below
                                // sends control to the default folder.
                                _userReportTemplateFolderPath = (string)key?.GetValue(SIResourceManager.GetStringResource("stringRegKeySIResourceDatabaseFolder"));
                                if (String.IsNullOrEmpty(_userReportTemplateFolderPath))
                                    throw new Exception("Database folder path is null or empty.");
                            }
                            catch (Exception ex)
                            {
                                // Shown for a missing key, a missing value or an empty value
                                // alike, before the default folder is chosen.
                                MessageBox.Show("User Report Templates folder is not set. The default folder will be used." + Environment.NewLine +
                                    Environment.NewLine + "Error Message:" + Environment.NewLine + ex.Message, "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                                // This yields the common application-data folder joined with the
                                // fixed relative subfolder.
                                _userReportTemplateFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), USERREPORTTEMPLATES_SUBFOLDER);
                                // The templates file is written there at exit.
                                Directory.CreateDirectory(_userReportTemplateFolderPath);
                            }
                        }
                    }
                }
                return _userReportTemplateFolderPath;
            }
        }

        private static string _userReportTemplateFilePath = null;
        private static string _userReportTemplate9FilePath = null;

        public static string UserReportTemplateFilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_userReportTemplateFilePath))
                {
                    // The first call may trigger the registry lookup and its warning, because the
                    // folder path is resolved lazily too.
                    _userReportTemplateFilePath = Path.Combine(UserReportTemplateFolderPath, CONST_USERREPORTTEMPLATES_FILENAME);
                }
                return _userReportTemplateFilePath;
            }
        }

        public static string UserReportTemplate9FilePath
        {
            get
            {
                if (String.IsNullOrEmpty(_userReportTemplate9FilePath))
                {
                    // Same folder as the JSON file; only the file name differs.
                    _userReportTemplate9FilePath = Path.Combine(UserReportTemplateFolderPath, CONST_USERREPORTTEMPLATES9_FILENAME);
                }
                return _userReportTemplate9FilePath;
            }
        }

        private static DataContractSerializer _UserReportTemplateDataContainerSerializer = null;

        public static DataContractSerializer UserReportTemplateDataContainerSerializer
        {
            get
            {
                // The constructor never returns null, so the loop body runs once and later calls
                // reuse the cached serializer.
                while (_UserReportTemplateDataContainerSerializer == null)
                    _UserReportTemplateDataContainerSerializer = new DataContractSerializer(typeof(UserReportTemplateDataContainer));
                return _UserReportTemplateDataContainerSerializer;
            }
        }

        private static bool HasExistingUserReportTemplateFile()
        {
            try
            {
                // Any exception from resolving the path, such as from the registry or from
                // creating the directory, counts as no file, and Initialise moves on to the next
                // case.
                return File.Exists(UserReportTemplateFilePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static bool HasExistingUserReportTemplate9File()
        {
            try
            {
                return File.Exists(UserReportTemplate9FilePath);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the same shape three times, for site, network and route. Each template is named,
        /// typed, given one fragment when the catalog holds the expected ID, placed at the end of
        /// its list and marked selected. The result becomes the instance container and is saved to
        /// the JSON path.
        /// </summary>
        private static void CreateDefaultDataContainer()
        {
            UserReportTemplateDataContainer o = null;

            o = new UserReportTemplateDataContainer();
            o.VersionString = USER_REPORT_VERSION_STRING;
            o.MinViableVersion = MIN_VIABLE_VERSION_STRING;

            // Site

            UserReportTemplate siteUserReportTemplate = new UserReportTemplate();

            siteUserReportTemplate.Name = "Default Site User Report";
            siteUserReportTemplate.TemplateType = (int)enumSIUserReportTemplateTypes.SiteUserReportTemplate;

            // Looks up one fixed fragment ID in the site catalog; if it is absent, the default
            // site template gets no fragments.
            var siteReportFragmentDataItem_Values = ReportFragmentDataContainer.SiteReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == 10101);

            if (siteReportFragmentDataItem_Values != null)
            {
                var siteReportFragment_Values = new UserReportTemplateReportFragment()
                {
                    ReportFragmentID = siteReportFragmentDataItem_Values.ReportFragmentID,
                    ReportFragmentName = siteReportFragmentDataItem_Values.Name,
                    Position = siteUserReportTemplate.ReportFragments.Count(),
                    UserReportTemplate = siteUserReportTemplate
                };
                siteUserReportTemplate.ReportFragments.Add(siteReportFragment_Values);
            }

            // Taken from the list count before adding, so in a fresh container the template gets
            // position 0.
            siteUserReportTemplate.Position = o.SiteUserReportTemplates.Count();
            siteUserReportTemplate.IsSelected = true;
            o.SiteUserReportTemplates.Add(siteUserReportTemplate);

            // Network

            UserReportTemplate networkUserReportTemplate = new UserReportTemplate();

            networkUserReportTemplate.Name = "Default Network User Report";
            networkUserReportTemplate.TemplateType = (int)enumSIUserReportTemplateTypes.NetworkUserReportTemplate;

            // Same lookup as for site, against the network catalog and its own fixed ID.
            var networkReportFragmentDataItem_Values = ReportFragmentDataContainer.NetworkReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == 20101);

            if (networkReportFragmentDataItem_Values != null)
            {
                var networkReportFragment_Values = new UserReportTemplateReportFragment()
                {
                    ReportFragmentID = networkReportFragmentDataItem_Values.ReportFragmentID,
                    ReportFragmentName = networkReportFragmentDataItem_Values.Name,
                    Position = networkUserReportTemplate.ReportFragments.Count(),
                    UserReportTemplate = networkUserReportTemplate
                };
                networkUserReportTemplate.ReportFragments.Add(networkReportFragment_Values);
            }

            networkUserReportTemplate.Position = o.NetworkUserReportTemplates.Count();
            networkUserReportTemplate.IsSelected = true;
            o.NetworkUserReportTemplates.Add(networkUserReportTemplate);

            // Route 

            UserReportTemplate routeUserReportTemplate = new UserReportTemplate();

            routeUserReportTemplate.Name = "Default Route User Report";
            routeUserReportTemplate.TemplateType = (int)enumSIUserReportTemplateTypes.RouteUserReportTemplate;

            // Same lookup again, against the route catalog and its own fixed ID.
            var routeReportFragmentDataItem_Values = ReportFragmentDataContainer.RouteReportFragmentDataItemList.FirstOrDefault(o => o.ReportFragmentID == 30101);

            if (routeReportFragmentDataItem_Values != null)
            {
                var routeReportFragment_Values = new UserReportTemplateReportFragment()
                {
                    ReportFragmentID = routeReportFragmentDataItem_Values.ReportFragmentID,
                    ReportFragmentName = routeReportFragmentDataItem_Values.Name,
                    Position = routeUserReportTemplate.ReportFragments.Count(),
                    UserReportTemplate = routeUserReportTemplate
                };
                routeUserReportTemplate.ReportFragments.Add(routeReportFragment_Values);
            }

            routeUserReportTemplate.Position = o.RouteUserReportTemplates.Count();
            routeUserReportTemplate.IsSelected = true;
            o.RouteUserReportTemplates.Add(routeUserReportTemplate);

            // Setting the container raises PropertyChanging and PropertyChanged before the save
            // below.
            Instance.DataContainer = o;

            SaveInstanceDataToFile();
        }

        /// <summary>
        /// Reads the older XML format. Open and parse errors are not caught here and propagate to
        /// the caller. A null or non-container result is returned as null with no fix-ups.
        /// Otherwise name conflicts are resolved and each list is given a selected template, with
        /// any error in either step ignored.
        /// </summary>
        public static UserReportTemplateDataContainer ReadDataFromFile(string filePath)
        {
            UserReportTemplateDataContainer o = null;

            using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                o = UserReportTemplateDataContainerSerializer.ReadObject(stream) as UserReportTemplateDataContainer;
            }

            if (o == null)
                return o;

            try
            {
                o.ResolveUserReportTemplateNameConflicts();
            }
            catch { }

            try
            {
                // If no site template is selected, the one with the lowest Position is selected.
                // For example, positions 2, 0 and 1 select the template at 0. Lists with several
                // selected templates, or with none at all, are left unchanged.
                if (!o.SiteUserReportTemplates.Any(o => o.IsSelected))
                {
                    var siteUserReportTemplates_Values = o.SiteUserReportTemplates.OrderBy(o => o.Position).ToList();

                    if (siteUserReportTemplates_Values.Any())
                        siteUserReportTemplates_Values.First().IsSelected = true;
                }

                if (!o.NetworkUserReportTemplates.Any(o => o.IsSelected))
                {
                    var networkUserReportTemplates_Values = o.NetworkUserReportTemplates.OrderBy(o => o.Position).ToList();

                    if (networkUserReportTemplates_Values.Any())
                        networkUserReportTemplates_Values.First().IsSelected = true;
                }

                if (!o.RouteUserReportTemplates.Any(o => o.IsSelected))
                {
                    var routeUserReportTemplates_Values = o.RouteUserReportTemplates.OrderBy(o => o.Position).ToList();

                    if (routeUserReportTemplates_Values.Any())
                        routeUserReportTemplates_Values.First().IsSelected = true;
                }
            }
            catch { }

            return o;
        }

        /// <summary>
        /// Reads the JSON format and swallows any open or parse error, so a missing or corrupt file
        /// gives null. A non-null result gets the same conflict resolution and default selection as
        /// the XML reader.
        /// </summary>
        public static UserReportTemplateDataContainer ReadDataFromXFile(string filePath)
        {
            UserReportTemplateDataContainer o = null;

            try
            {
                using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read))
                {
                    o = JsonSerializer.Deserialize<UserReportTemplateDataContainer>(stream);
                }
            }
            catch (Exception) { }

            if (o == null)
                return o;

            try
            {
                o.ResolveUserReportTemplateNameConflicts();
            }
            catch { }

            try
            {
                // Same rule as in the XML reader: with nothing selected, the lowest Position is
                // chosen.
                if (!o.SiteUserReportTemplates.Any(o => o.IsSelected))
                {
                    var siteUserReportTemplates_Values = o.SiteUserReportTemplates.OrderBy(o => o.Position).ToList();

                    if (siteUserReportTemplates_Values.Any())
                        siteUserReportTemplates_Values.First().IsSelected = true;
                }

                if (!o.NetworkUserReportTemplates.Any(o => o.IsSelected))
                {
                    var networkUserReportTemplates_Values = o.NetworkUserReportTemplates.OrderBy(o => o.Position).ToList();

                    if (networkUserReportTemplates_Values.Any())
                        networkUserReportTemplates_Values.First().IsSelected = true;
                }

                if (!o.RouteUserReportTemplates.Any(o => o.IsSelected))
                {
                    var routeUserReportTemplates_Values = o.RouteUserReportTemplates.OrderBy(o => o.Position).ToList();

                    if (routeUserReportTemplates_Values.Any())
                        routeUserReportTemplates_Values.First().IsSelected = true;
                }
            }
            catch { }

            return o;
        }

        /// <summary>
        /// Reads the templates into the instance: the JSON file by default, or the older file at
        /// the path given.
        /// </summary>
        internal static void ReadInstanceDataFromFile(string filePath = null)
        {
            // A null path means the JSON reader on the default JSON path; any other path goes to
            // the XML reader.
            Instance.DataContainer = filePath == null ? ReadDataFromXFile(UserReportTemplateFilePath) : ReadDataFromFile(filePath);
        }

        public static void SaveInstanceDataToFile(string filePath = null)
        {
            // PopulateSourceData runs on the container before every save, so whatever it updates
            // is part of what gets serialized.
            Instance.DataContainer.PopulateSourceData();
            // A null path saves to the default JSON path, which is also where Initialise looks
            // first.
            SaveDataToFile(Instance.DataContainer, filePath ?? UserReportTemplateFilePath);
        }

        public static void SaveDataToFile(UserReportTemplateDataContainer container, string filePath)
        {
            // A null container writes nothing and leaves any existing file untouched.
            if (container != null)
            {
                // The version fields are overwritten on the container itself, not on a copy, so
                // the in-memory object carries the current version after saving.
                container.VersionString = USER_REPORT_VERSION_STRING;
                container.MinViableVersion = MIN_VIABLE_VERSION_STRING;

                // File.Create truncates an existing file, so the old contents are gone as soon as
                // this opens.
                using (var stream = File.Create(filePath))
                {
                    using (var writer = new Utf8JsonWriter(stream))
                    {
                        // The writer is disposed before the stream, which flushes the JSON into
                        // the file before the file closes.
                        JsonSerializer.Serialize<UserReportTemplateDataContainer>(writer, container, JsonHelper.JsonSerializerOptions);
                    }
                }
            }
        }

        public event PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Always sends the shared empty-name args, so listeners learn that something is changing
        /// but not which property.
        /// </summary>
        protected virtual void SendPropertyChanging()
        {
            if (PropertyChanging != null)
                PropertyChanging(this, emptyChangingEventArgs);
        }

        /// <summary>
        /// Sends a fresh args object naming the property that changed.
        /// </summary>
        protected virtual void SendPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        private UserReportTemplateDataContainer _DataContainer;

        public UserReportTemplateDataContainer DataContainer
        {
            get
            {
                return _DataContainer;
            }
            set
            {
                // Assigning the value already held raises neither event. Otherwise changing fires
                // before the field is stored and changed fires after.
                if (_DataContainer != value)
                {
                    SendPropertyChanging();
                    _DataContainer = value;
                    SendPropertyChanged("DataContainer");
                }
            }
        }
    }
}
