using System.Configuration;

namespace AlroVex.SI.UI
{
    /// <summary>
    /// The user settings of the program's windows and tabs, kept by the application settings: the
    /// currency symbol of the project summary's cost units and the switches of the results
    /// comparison export.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("$")]
        public string CURRENCY_SYMBOL
        {
            get { return (string)this[nameof(CURRENCY_SYMBOL)]; }
            set { this[nameof(CURRENCY_SYMBOL)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool ExportIncludeFlowRates
        {
            get { return (bool)this[nameof(ExportIncludeFlowRates)]; }
            set { this[nameof(ExportIncludeFlowRates)] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("False")]
        public bool CanOutputControlResultsForCancellation
        {
            get { return (bool)this[nameof(CanOutputControlResultsForCancellation)]; }
            set { this[nameof(CanOutputControlResultsForCancellation)] = value; }
        }
    }
}
