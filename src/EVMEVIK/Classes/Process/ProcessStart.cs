/*
 * Runs an external executable with standard output and error redirected and keeps both texts for
 * later reading. The executable is found through FullPath, which checks each EnvPath entry in
 * order; SetListEnvPath builds such a list from a Programs value. Callers set FileName, Arguments,
 * EnvPath and optionally Timeout, call ExecuteWithTimeout or Execute, and read StandardOutputRead
 * and StandardErrorRead only after that call returns, since each run overwrites them.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;

namespace EVMEVIK.Classes.Process;

internal class ProcessStart
{
    private string _fileName = "";
    private string _arguments = "";
    private List<string> _envPath = new();
    private string _standardOutputRead = "";
    private string _standardErrorRead = "";
    /// <summary>
    /// Timeout in seconds; zero or a negative value makes ExecuteWithTimeout wait without limit,
    /// and Execute does not use it.
    /// </summary>
    private int _timeout;

    /// <summary>
    /// Define executable and its paramenters
    /// </summary>
    public string Arguments { get => _arguments; set { _arguments = value; } }
    public string FileName { get => _fileName; set { _fileName = value; } }
    public List<string> EnvPath { get => _envPath; set { _envPath = value; } }

    /// <summary>
    /// Full path of the executable: the first search folder that holds it, otherwise the file name itself
    /// </summary>
    public string FullPath
    {
        get
        {
            // Entries are tried in list order and the first match wins, so with /bin and /usr/bin
            // a file present in both resolves to the /bin one.
            foreach (var path in _envPath)
            {
                if (File.Exists(Path.Combine(path, _fileName)))
                {
                    return Path.Combine(path, _fileName);
                }
            }

            // With an empty list or no match, the bare file name is passed to Process.Start.
            return _fileName;
        }
    }

    /// <summary>
    /// Process outputs
    /// </summary>
    public string StandardOutputRead { get => _standardOutputRead; }
    public string StandardErrorRead { get => _standardErrorRead; }

    /// <summary>
    /// Configurations
    /// </summary>
    public int Timeout { get => _timeout; set { _timeout = value; } }

    /// <summary>
    /// constructor
    /// </summary>
    internal ProcessStart() { }

    /// <summary>
    /// Runs the executable
    /// </summary>
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand)]
    public void ExecuteWithTimeout()
    {
        using var proc = System.Diagnostics.Process.Start(new ProcessStartInfo(FullPath, _arguments)
        {
            UseShellExecute = false,
            RedirectStandardError = true,
            RedirectStandardOutput = true,
            WindowStyle = ProcessWindowStyle.Hidden,
            CreateNoWindow = true,
        });

        using var reader = proc.StandardOutput;
        // Both reads start before any waiting so that neither pipe fills up and stalls the child
        // while the other is being drained.
        var outputTask = reader.ReadToEndAsync();
        var errorTask = proc.StandardError.ReadToEndAsync();

        // Timeout is converted to milliseconds, so 5 gives 5000; on expiry the process and its
        // descendants are killed, which ends the streams so the reads below can complete.
        if (_timeout > 0) { if (!proc.WaitForExit(_timeout*1000)) proc.Kill(true); }
        else              proc.WaitForExit();

        // Both streams are read while the process runs and are collected once it has ended.
        _standardOutputRead = outputTask.Result;
        _standardErrorRead = errorTask.Result;
    }

    internal static List<string> SetListEnvPath(Programs program)
    {
        var envPath = new List<string>();

        // Any other Programs value returns an empty list.
        if (program == Programs.Application)
        {
            envPath.Add(Assembly.GetEntryAssembly()!.Location);
        }
        else if (program == Programs.Linux)
        {
            envPath.Add("/bin");
            envPath.Add("/usr/bin");
        }

        return envPath;
    }

    /// <summary>
    /// Main method for process start.
    /// </summary>
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand)]
    public void Execute()
    {
        using var proc = new System.Diagnostics.Process()
        {
            StartInfo = new ProcessStartInfo()
            {
                FileName = FullPath,
                Arguments = Arguments,
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WindowStyle = ProcessWindowStyle.Hidden,
                CreateNoWindow = true,
            }
        };

        var outputData = new StringBuilder();
        var errorData = new StringBuilder();

        using AutoResetEvent outputWaitHandle = new AutoResetEvent(false);
        using AutoResetEvent errorWaitHandle = new AutoResetEvent(false);

        proc.OutputDataReceived += (sender, e) =>
        {
            // A null line marks the end of the stream and releases the matching handle, signalling
            // that every line has been appended.
            if (e.Data == null) outputWaitHandle.Set();
            else outputData.AppendLine(e.Data);
        };
        proc.ErrorDataReceived += (sender, e) =>
        {
            if (e.Data == null) errorWaitHandle.Set();
            else errorData.AppendLine(e.Data);
        };

        proc.Start();
        proc.BeginOutputReadLine();
        proc.BeginErrorReadLine();
        proc.WaitForExit();

        // Waiting on both handles after the exit ensures both builders are complete before they
        // are copied into the fields.
        if (outputWaitHandle.WaitOne() && errorWaitHandle.WaitOne())
        {
            _standardErrorRead = errorData.ToString();
            _standardOutputRead = outputData.ToString();
        }
    }
}
