// Stand-in for the licensing service's local agent (the process on this computer that holds a fixed
// licence and answers the program's licence checks). No registry serves it and no agent is installed
// here: the agent never starts, so fixed licensing always ends in its error and the program stays
// unlicensed.
using System;
using System.Threading.Tasks;

namespace Tenduke.Client.LocalAgent
{
    /// <summary>
    /// Where the agent program is installed.
    /// </summary>
    public static class AgentLauncher
    {
        public static string GetAgentPath()
        {
            return string.Empty;
        }
    }

    /// <summary>
    /// The host and instance names the agent runs under.
    /// </summary>
    public static class AgentSettings
    {
        public static string GetHostName()
        {
            return "127.0.0.1";
        }

        public static string GetInstanceName()
        {
            return Environment.MachineName;
        }
    }

    /// <summary>
    /// The options of an agent started for fixed licensing.
    /// </summary>
    public class LocalAgentOptions
    {
    }

    /// <summary>
    /// The local agent of one product. This stand-in cannot start one.
    /// </summary>
    public class LocalLicensingAgent : IDisposable
    {
        public LocalLicensingAgent(string agentPath, int productId, string hostName, string instanceName, bool startHidden, LocalAgentOptions options, bool stopWithHost)
        {
        }

        /// <summary>
        /// Raised when the agent's licence state changes; never raised here.
        /// </summary>
        public event EventHandler LicenseStateChanged;

        public void Start()
        {
            throw new InvalidOperationException("The local licensing agent is not installed.");
        }

        public Task ConnectAsync()
        {
            return Task.FromException(new InvalidOperationException("The local licensing agent is not running."));
        }

        public void Stop()
        {
        }

        public void Dispose()
        {
            LicenseStateChanged = null;
        }
    }
}
