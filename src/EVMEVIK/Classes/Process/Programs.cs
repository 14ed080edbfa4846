namespace EVMEVIK.Classes.Process;

/// <summary>
/// Whose folders a started program is looked up in (see ProcessStart.SetListEnvPath).
/// </summary>
internal enum Programs
{
    /// <summary>The folder of this application.</summary>
    Application,

    /// <summary>The system folders of Linux (/bin, /usr/bin).</summary>
    Linux
}
