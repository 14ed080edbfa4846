using CommunityToolkit.Mvvm.Messaging;
using AlroVex.SI.Resources;
using AlroVex.SI.UI.UserSettings;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Runtime.ConstrainedExecution;
using System.Security;
using System.Security.Cryptography;

namespace AlroVex.SI.UI.Classes
{
  #region "User Setting Manager Class"
  public static partial class UserSettingsManager
  {
    #region "Public Variable(s)"
    /// <summary>
    /// Version stamp for settings files this build writes. The category version below is meant to
    /// stay at or under this value.
    /// </summary>
    public static readonly string FILE_VERSION_STRING = "4.0.2.407";
    #endregion

    #region "Private Modifier(s)"
    /// <summary>
    /// Name of the settings subfolder. Renaming it or the file name below points the manager at a
    /// different location, so settings saved under the old name are no longer picked up.
    /// </summary>
    private static readonly string FILE_SUBFOLDER = @"settings";
    /// <summary>
    /// The settings file name, used together with the subfolder above. It must stay in step with
    /// whatever writes the file.
    /// </summary>
    private static readonly string CONST_USERSETTINGDB_FILENAME = @"UserSettingDb.xml";

    /// <summary>
    /// This value sets a minimum file version that is compatible with File version.
    /// If a file is sent which is older than this version but also, older than the File version, then the file will not be loaded.
    /// </summary>
    public static readonly string USER_CATEGORY_MIN_VIABLE_VERSION_STRING = "4.0.2.007";

    /// <summary>
    /// This value sets a maximum file version that is compatible with this File version.
    /// If a file is sent which is newer than this version but also, newer than the File version, then the file will not be loaded.
    /// </summary>
    public static readonly string USER_CATEGORY_VERSION_STRING = "4.0.1.400"; // NB; this should NOT exceed the _const version for FILE_VERSION_STRING

    #endregion

    #region "Event Handler(s)"
    /// <summary>
    /// Event when the Measure of Volume, changed
    /// </summary>
    public static event EventHandler VolumeEntryMethodChanged;

    /// <summary>
    /// Event when the Model Signature changed by userSettingController
    /// </summary> 
    public static event EventHandler ModelSignatureChanged;

    /// <summary>
    /// Event when DetailedTableOption was changed
    /// </summary> 
    public static event EventHandler DetailedTableOptionsChanged;

    /// <summary>
    /// Event when ViewTab_DetailedOutput_Changed
    /// </summary> 
    public static event EventHandler Options_Output_Reports_Changed;

    /// <summary>
    /// Event when ViewTab_Movement_Displays_Changed
    /// </summary> 
    public static event EventHandler Options_Movement_Displays_Changed;

    /// <summary>
    /// Event when ViewTab_Lane_Displays_Changed
    /// </summary> 
    public static event EventHandler Options_Lane_Displays_Changed;

    /// <summary>
    /// Event when ViewTab_Approach_Displays_Changed
    /// </summary> 
    public static event EventHandler Options_Approach_Displays_Changed;

    /// <summary>
    /// Event when ViewTab_Graph_Displays_Changed
    /// </summary> 
    public static event EventHandler Options_Graph_Displays_Changed;
    #endregion

    #region "Public Property(ies)"

    /// <summary>
    /// The user setting model that has been loaded from the personal profile.
    /// </summary>
    internal static UserSettingModel UserSetting
    {
      get
      {
        // This is null until something assigns _context, so callers reading it before the settings
        // are loaded get null.
        return _context;
      }
    }
    #endregion

    #region "Private Property(ies)"

    // Create an static instance of the usersetting database
    private static UserSettingModel _context = null;

    /// <summary>
    /// The mru-list collection. It stores for each opened project, its file name along with the time it was opened
    /// </summary>
    private static ObservableCollection<Mrulist> _mrulist = new ObservableCollection<Mrulist>();

    /// <summary>
    /// The standard report settings
    /// </summary>
    private static ObservableCollection<StandardReportSetting> _StandardReportSettings = null;

    /// <summary>
    /// The standard report output options collection
    /// </summary>
    private static ObservableCollection<Options_StandardReport> _Options_StandardReports = null;

    /// <summary>
    /// The multi-city report output options collection
    /// </summary>
    private static ObservableCollection<Options_StandardReportMC> _Options_StandardReportMCs = null;

    /// <summary>
    /// The user-defined report output options collection of multi-city report
    /// </summary>
    private static ObservableCollection<Options_UserReportMC> _Options_UserReportMCs = null;

    /// <summary>
    /// Suggested categories start empty and have no length cap here, unlike the recent-project
    /// list, which is capped at 25 entries.
    /// </summary>
    private static ObservableCollection<string> _SuggestedCategories = new ObservableCollection<string>();

    /// <summary>
    /// The mru-list maximum number of records
    /// </summary>
    private static int const_mru_list_max_length = 25;


    /// <summary>
    /// The path for user data folder
    /// </summary>
    private static string _userSettingFolderPath;

    /// <summary>
    /// The path for the user data file
    /// </summary>
    private static string _userSettingFilePath;
    #endregion
  }
  #endregion
}
