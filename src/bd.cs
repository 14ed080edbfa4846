/// <summary>
/// The operating system the program runs on (see PlatformInfo).
/// </summary>
internal enum bd
{
    /// <summary>FreeBSD.</summary>
    a,

    /// <summary>Linux.</summary>
    b,

    /// <summary>macOS (Darwin).</summary>
    c,

    /// <summary>NetBSD.</summary>
    d,

    /// <summary>OpenBSD.</summary>
    e,

    /// <summary>Another Unix.</summary>
    f,

    /// <summary>Solaris (SunOS).</summary>
    g,

    /// <summary>Windows.</summary>
    h
}
