namespace AlroVex.SI.Licensing
{
    /// <summary>
    /// The product a licence is for. NETWORK (0) is the default of every licence-type setting.
    /// </summary>
    public enum enumSILicenseType
    {
        NETWORK = 0,
        PLUS = 1,
        NOLICENSE = 2
    }

    /// <summary>
    /// The licence level. Free is 0: the level of an unlicensed program and of the "enumLicenseLevel_0"
    /// text; the values are the index of the "enumLicenseLevel_N" texts and read the level property
    /// as enumLicenseLevel numbers it.
    /// </summary>
    public enum enumSiLicenseLevel
    {
        Free = 0,
        Enterprise = 3,
        Special = 5
    }
}

namespace AlroVex.Licensing
{
    /// <summary>
    /// The licence category. Output reports compare it with numbers: 0 (Trial) draws the trial
    /// watermark and 2 (Educational) the educational one.
    /// </summary>
    public enum enumSSLicenseCategory
    {
        Trial = 0,
        Professional = 1,
        Educational = 2,
        Preview = 3,
        Beta = 4,
        Workshop = 5,
        Internal = 6
    }

    /// <summary>
    /// Whether outputs show the watermark. Showing is 0: a licence that carries the watermark flag
    /// gives 0, and the reports draw the watermark only when the option is 0.
    /// </summary>
    public enum enumSSLicenseWatermarkOption
    {
        Showing = 0,
        NotShowing = 1
    }
}
