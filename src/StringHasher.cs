/// <summary>
/// Hashes a string to 32 bits in the FNV-1a style, one UTF-16 char per round; null gives 0.
/// </summary>
internal sealed class StringHasher
{
    internal static uint ComputeHash(string text)
    {
        uint num = 0;
        if (text == null)
        {
            return num;
        }
        num = 2166136261u;
        for (int i = 0; i < text.Length; i++)
        {
            // Unchecked so the multiply wraps modulo 2^32 instead of throwing on overflow.
            num = unchecked((text[i] ^ num) * 16777619u);
        }
        return num;
    }
}
