namespace AlroVex.SI.Licensing
{
    public partial class LicenseManagerSingleton
    {
        /// <summary>
        /// The program's one licence state. The licence manager holds it and fills it from the
        /// licence the start read.
        /// </summary>
        public static LicenseManagerSingleton Instance
        {
            get { return ai.Instance; }
        }

        public bool IsLicensed
        {
            get { return (bool)GetValue(IsLicensedProperty); }
        }

        public bool IsTrial
        {
            get { return (bool)GetValue(IsTrialProperty); }
        }
    }
}
