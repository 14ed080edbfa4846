using Microsoft.Extensions.Logging;

namespace EVMEVIK
{
    /// <summary>
    /// The program's event log. The application host (App.SIAppHost) serves one instance, which
    /// writes through the host's logging; Here and Done mark the start and end of a step.
    /// </summary>
    public class LogService
    {
        private readonly ILogger<LogService> logger;

        private string step;

        public LogService(ILogger<LogService> logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Logs the step being entered and remembers it for Done.
        /// </summary>
        public void Here(string message)
        {
            step = message;
            logger.LogInformation("{Step}", message);
        }

        /// <summary>
        /// Logs that the step last entered is done.
        /// </summary>
        public void Done()
        {
            logger.LogInformation("Done: {Step}", step);
        }
    }
}
