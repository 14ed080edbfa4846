using System;
using System.Configuration;

namespace EVMEVIK
{
    /// <summary>
    /// Switches of the program read from its application settings; a missing or unreadable value
    /// is off.
    /// </summary>
    internal static class SIAppSettings
    {
        /// <summary>
        /// Whether the web licence is checked again once the main window is shown.
        /// </summary>
        internal static bool CheckWebLicenseAutomatically
        {
            get { return ReadSwitch("CheckWebLicenseAutomatically"); }
        }

        /// <summary>
        /// Whether the calibrated entry capacities of a SIP file are carried into the converted site.
        /// </summary>
        internal static bool TransferCalibratedCapacitiesFromSIPFile
        {
            get { return ReadSwitch("TransferCalibratedCapacitiesFromSIPFile"); }
        }

        private static bool ReadSwitch(string name)
        {
            return bool.TryParse(ConfigurationManager.AppSettings[name], out bool value) && value;
        }
    }
}
