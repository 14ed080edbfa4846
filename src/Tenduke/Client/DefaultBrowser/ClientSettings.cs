/*
 * Bundles the settings for the default-browser client into one immutable object: an enabled flag,
 * four si-typed sections, timeout settings and product code settings. The constructor swaps a null
 * timeout or null product code object for that type's shared Default instance, so the Timeout and
 * ProductCodes properties never return null. The shared Default instance is disabled and uses
 * siEdition.Standard with None for the other three sections.
 */
using Tenduke.Client.DefaultBrowser.Authorization;

namespace Tenduke.Client.DefaultBrowser
{
    internal sealed class ClientSettings
    {
        /// <summary>
        /// Default starts disabled, with no program, capabilities or watermark policy, and uses the
        /// default timeout and product codes.
        /// </summary>
        internal static readonly ClientSettings Default = new ClientSettings(false, siEdition.Standard, siProgram.None, siCapabilities.None, siWatermarkPolicy.None, TimeoutSettings.Default, ProductCodeSettings.Default);

        private readonly bool enabled;
        private readonly siEdition firstSection;
        private readonly siProgram secondSection;
        private readonly siCapabilities thirdSection;
        private readonly siWatermarkPolicy fourthSection;
        private readonly TimeoutSettings timeout;
        private readonly ProductCodeSettings productCodes;

        internal ClientSettings(bool enabled, siEdition firstSection, siProgram secondSection, siCapabilities thirdSection, siWatermarkPolicy fourthSection, TimeoutSettings timeout, ProductCodeSettings productCodes)
        {
            this.enabled = enabled;
            this.firstSection = firstSection;
            this.secondSection = secondSection;
            this.thirdSection = thirdSection;
            this.fourthSection = fourthSection;
            // Null falls back to the shared default, so callers can read Timeout.Timeout without a
            // null check.
            this.timeout = timeout ?? TimeoutSettings.Default;
            this.productCodes = productCodes ?? ProductCodeSettings.Default;
        }

        internal bool Enabled => enabled;

        internal siEdition FirstSection => firstSection;

        internal siProgram SecondSection => secondSection;

        internal siCapabilities ThirdSection => thirdSection;

        internal siWatermarkPolicy FourthSection => fourthSection;

        internal TimeoutSettings Timeout => timeout;

        internal ProductCodeSettings ProductCodes => productCodes;
    }
}
