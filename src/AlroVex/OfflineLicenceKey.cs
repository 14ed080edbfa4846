using System;

namespace AlroVex
{
    /// <summary>
    /// A part of the key that protects the stored offline floating licence. The shipped program
    /// hides the key parts and they are not in this source, so none is given here: the key cannot
    /// be built, and no offline licence is written or read.
    /// </summary>
    internal sealed class ProductCode
    {
        internal int[] ToArray()
        {
            return Array.Empty<int>();
        }
    }

    /// <summary>
    /// Key parts of the stored offline licence; not in this source (see ProductCode).
    /// </summary>
    internal sealed class StringSeed
    {
        internal string aes = string.Empty;

        internal string pp = string.Empty;

        internal string iv = string.Empty;
    }

    /// <summary>
    /// Key parts of the stored offline licence; not in this source (see ProductCode).
    /// </summary>
    internal sealed class SeedOffset
    {
        internal string offset = string.Empty;

        internal string ivOffset = string.Empty;
    }
}
