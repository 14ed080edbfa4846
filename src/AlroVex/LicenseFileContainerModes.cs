namespace AlroVex
{
    /// <summary>
    /// How a licence carrier holds its payload; the default value holds UTF-8 text, which
    /// GetPayloadText returns.
    /// </summary>
    internal enum bk
    {
    }

    /// <summary>
    /// Options of a licence carrier. No value is named by the carrier code.
    /// </summary>
    internal enum bm
    {
    }
}
