using System.Runtime.Serialization;

namespace AlroVex.SI.UI.UserSettings
{
    /// <summary>
    /// The version stamp the user settings file carries: the settings file version of the build
    /// that wrote it.
    /// </summary>
    [DataContract]
    public class FileVersion
    {
        [DataMember]
        public string Version { get; set; } = AlroVex.SI.UI.Classes.UserSettingsManager.FILE_VERSION_STRING;
    }
}
