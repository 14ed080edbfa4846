using AlroVex.SI.Resources;

namespace AlroVex.SI.UI.Properties
{
    /// <summary>
    /// The program's own resource texts that the code names as Properties.Resources; they stand in
    /// the string dictionary (Dictionaries/Strings.xaml) under the same keys.
    /// </summary>
    internal static class Resources
    {
        public static string dialogTextNetworkConnectedStatus_0 => Strings.GetString(nameof(dialogTextNetworkConnectedStatus_0));

        public static string dialogTextNetworkConnectedStatus_1 => Strings.GetString(nameof(dialogTextNetworkConnectedStatus_1));

        public static string dialogTextNetworkConnectedStatus_2 => Strings.GetString(nameof(dialogTextNetworkConnectedStatus_2));

        public static string dialogTitleSpecifyNetworkCycleTime2 => Strings.GetString(nameof(dialogTitleSpecifyNetworkCycleTime2));

        public static string networkMenuPhaseTiming => Strings.GetString(nameof(networkMenuPhaseTiming));

        public static string networkTextPhaseTime => Strings.GetString(nameof(networkTextPhaseTime));

        public static string prmCoordinationType_1 => Strings.GetString(nameof(prmCoordinationType_1));

        public static string prmCoordinationType_2 => Strings.GetString(nameof(prmCoordinationType_2));

        public static string prmCycleTimeType_0 => Strings.GetString(nameof(prmCycleTimeType_0));

        public static string reportCritMov_CriticalMovObservation => Strings.GetString(nameof(reportCritMov_CriticalMovObservation));

        public static string textNetworkUncoordinated => Strings.GetString(nameof(textNetworkUncoordinated));
    }
}
