using Tenduke.Client.DefaultBrowser.Authorization;

namespace Tenduke.Client.DefaultBrowser
{
    internal sealed class ClientSettings
    {
        /// <summary>
        /// Disabled, with every section at its own default value.
        /// </summary>
        internal static readonly ClientSettings Default = new ClientSettings(false, an.a, ao.a, al.a, am.a, TimeoutSettings.Default, ProductCodeSettings.Default);

        private readonly bool enabled;
        private readonly an firstSection;
        private readonly ao secondSection;
        private readonly al thirdSection;
        private readonly am fourthSection;
        private readonly TimeoutSettings timeout;
        private readonly ProductCodeSettings productCodes;

        internal ClientSettings(bool enabled, an firstSection, ao secondSection, al thirdSection, am fourthSection, TimeoutSettings timeout, ProductCodeSettings productCodes)
        {
            this.enabled = enabled;
            this.firstSection = firstSection;
            this.secondSection = secondSection;
            this.thirdSection = thirdSection;
            this.fourthSection = fourthSection;
            // Null timeout or product code settings are replaced by their defaults, so these two
            // properties are never null. The four other sections are stored exactly as passed.
            this.timeout = timeout ?? TimeoutSettings.Default;
            this.productCodes = productCodes ?? ProductCodeSettings.Default;
        }

        internal bool Enabled => enabled;

        internal an FirstSection => firstSection;

        internal ao SecondSection => secondSection;

        internal al ThirdSection => thirdSection;

        internal am FourthSection => fourthSection;

        internal TimeoutSettings Timeout => timeout;

        internal ProductCodeSettings ProductCodes => productCodes;
    }
}
