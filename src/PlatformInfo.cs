/*
 * Identifies the host platform and whether the code runs on the Mono runtime, and caches both
 * answers in static nullable fields so each is worked out once. GetOperatingSystem maps the
 * runtime's PlatformID to a bd value, and on Unix it runs uname to tell the kernels apart.
 * DetectMono finds Mono by reflection and parses a Version from its display name, which the Mono
 * queries then read. GetRootName turns a path into a dash-separated name, and RequirePlatform
 * throws unless the current bd value is in a given list.
 */
using System;
using System.IO;
using System.Reflection;
using EVMEVIK.Classes.Process;

internal static class PlatformInfo
{
    private static bd? operatingSystem;

    private static bool? isMono;

    private static string monoDisplayName = "";

    private static Version? monoVersion;

    internal static bd GetOperatingSystem()
    {
        // DetectMono runs on every call, so the Mono fields are set before any result is returned.
        DetectMono();
        if (!operatingSystem.HasValue)
        {
            switch (Environment.OSVersion.Platform)
            {
            case PlatformID.Unix:
                // The uname result is cached like the other cases, so the external process runs
                // only on the first call.
                operatingSystem = DetectUnixPlatform();
                break;
            case PlatformID.MacOSX:
                operatingSystem = bd.c;
                break;
            default:
                operatingSystem = bd.h;
                break;
            }
        }
        return operatingSystem.Value;
    }

    internal static bool IsMono()
    {
        if (!isMono.HasValue)
        {
            DetectMono();
        }
        // DetectMono always assigns isMono before it can return, so the value is non-null here.
        return isMono!.Value;
    }

    internal static Version? GetMonoVersion()
    {
        if (!IsMono())
        {
            return null;
        }
        if (monoVersion == null)
        {
            DetectMono();
        }
        // This can still be null when the display name did not parse as a Version.
        return monoVersion;
    }

    internal static string GetMonoDisplayName()
    {
        if (IsMono())
        {
            return monoDisplayName;
        }
        return "";
    }

    internal static string GetRootName(string path)
    {
        string text;
        if (string.IsNullOrEmpty(path))
        {
            return "";
        }
        // For example, with a '/' separator on a non-bd.h system, "/home/x" becomes "root/home/x"
        // and then "root-home-x". With a '\' separator on bd.h, "C:\dir" becomes "C_-dir".
        text = path.Replace(':', '_');
        if (GetOperatingSystem() != bd.h)
        {
            // Only an input equal to the directory separator alone maps to "root"; other
            // non-Windows inputs get "root" prefixed before separators become dashes.
            if (path == Path.DirectorySeparatorChar.ToString())
            {
                return "root";
            }
            text = "root" + text;
        }
        text = text.Replace(Path.DirectorySeparatorChar, '-');
        return text;
    }

    internal static bool IsMonoVersionAtLeast(string version)
    {
        // A malformed string makes the Version constructor throw before any Mono check.
        return IsMonoVersionAtLeast(new Version(version));
    }

    internal static bool IsMonoVersionAtLeast(Version version)
    {
        if (!IsMono())
        {
            return false;
        }
        if (monoVersion != null)
        {
            return monoVersion >= version;
        }
        return false;
    }

    internal static void RequirePlatform(bd[] platforms)
    {
        // An empty array leaves this false, so the method throws.
        bool supported = false;
        foreach (bd platform in platforms)
        {
            if (GetOperatingSystem() == platform)
            {
                supported = true;
                break;
            }
        }
        if (!supported)
        {
            throw new PlatformNotSupportedException();
        }
    }

    private static bd DetectUnixPlatform()
    {
        ProcessStart runner = new ProcessStart();
        runner.FileName = "uname";
        runner.EnvPath = ProcessStart.SetListEnvPath(Programs.Linux);
        runner.ExecuteWithTimeout();
        string text = runner.StandardOutputRead.Trim();
        switch (text)
        {
        case "Darwin":
            return bd.c;
        case "FreeBSD":
            return bd.a;
        case "Linux":
            return bd.b;
        case "NetBSD":
            return bd.d;
        case "OpenBSD":
            return bd.e;
        case "SunOS":
            return bd.g;
        default:
            // Any kernel name not listed here, including empty output, maps to bd.f.
            return bd.f;
        }
    }

    private static void DetectMono()
    {
        monoDisplayName = "Unknown";
        Type? type = Type.GetType("Mono.Runtime");
        isMono = type != null;
        if (type == null)
        {
            return;
        }
        MethodInfo? method = type.GetMethod("GetDisplayName", BindingFlags.Static | BindingFlags.NonPublic);
        if (method == null)
        {
            return;
        }
        monoDisplayName = (string)method.Invoke(null, null)!;
        try
        {
            string versionText = monoDisplayName;
            if (versionText.Contains(" "))
            {
                // For example, "6.12.0 (tarball)" is cut to "6.12.0" before parsing.
                versionText = versionText.Substring(0, versionText.IndexOf(" "));
            }
            // If parsing throws, the exception is swallowed and monoVersion keeps its earlier
            // value.
            monoVersion = new Version(versionText);
        }
        catch (Exception)
        {
        }
    }
}
