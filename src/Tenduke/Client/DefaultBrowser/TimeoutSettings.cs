/*
 * Wraps an optional timeout value, where null means no timeout was configured.
 */
namespace Tenduke.Client.DefaultBrowser
{
    internal sealed class TimeoutSettings
    {
        internal static readonly TimeoutSettings Default = new TimeoutSettings(null);

        private readonly int? timeout;

        internal TimeoutSettings(int? timeout)
        {
            this.timeout = timeout;
        }

        internal int? Timeout => timeout;
    }
}
